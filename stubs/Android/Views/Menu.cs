// Stand-in for Android.Views.IMenu, IMenuItem, MenuInflater and ActionMode (Mono.Android): menus read from the app's Resources/menu/<name>.xml.
using Android.Content;

namespace Android.Views;

public interface IMenu
{
    int Size();
    IMenuItem GetItem(int index);
    IMenuItem FindItem(int id);
    void RemoveItem(int id);
    void Clear();
}

public interface IMenuItem
{
    int ItemId { get; }
    string Title { get; }
    IMenuItem SetTitle(string title);
    IMenuItem SetTitle(int title);
    IMenuItem SetIcon(int iconRes);
}

internal sealed class Menu : IMenu
{
    readonly List<MenuItem> _items = new();

    public int Size() => _items.Count;
    public IMenuItem GetItem(int index) => _items[index];
    public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);
    public void RemoveItem(int id) => _items.RemoveAll(i => i.ItemId == id);
    public void Clear() => _items.Clear();
    internal void Add(MenuItem item) => _items.Add(item);
}

internal sealed class MenuItem : Java.Lang.Object, IMenuItem
{
    public MenuItem(int id, string title) { ItemId = id; Title = title; }

    public int ItemId { get; }
    public string Title { get; private set; }
    public IMenuItem SetTitle(string title) { Title = title; return this; }
    public IMenuItem SetTitle(int title) { Title = Android.App.Application.Context.Resources.GetString(title); return this; }
    /// <summary>
    /// Ignores the icon and keeps nothing, whereas Android sets the icon on the item.
    /// </summary>
    public IMenuItem SetIcon(int iconRes) => this;
}

public class MenuInflater : Java.Lang.Object
{
    public MenuInflater(Context context) { }

    public void Inflate(int menuRes, IMenu menu)
    {
        var target = (Menu)menu;
        // Items inside groups and submenus are all added flat to this menu, whereas Android builds
        // a submenu for a nested menu.
        foreach (var item in AppResources.LoadXml("menu", menuRes).Descendants("item"))
        {
            var id = LayoutInflater.Attr(item, "id");
            target.Add(new MenuItem(id == null ? View.NoId : AppResources.Id(id), AppResources.Text(LayoutInflater.Attr(item, "title"))));
        }
    }
}

public abstract class ActionMode : Java.Lang.Object
{
    public abstract MenuInflater MenuInflater { get; }
    public abstract string Title { get; set; }

    public interface ICallback
    {
        bool OnActionItemClicked(ActionMode mode, IMenuItem item);
        bool OnCreateActionMode(ActionMode mode, IMenu menu);
        void OnDestroyActionMode(ActionMode mode);
        bool OnPrepareActionMode(ActionMode mode, IMenu menu);
    }
}
