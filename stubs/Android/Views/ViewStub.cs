// Stand-in for Android.Views.ViewStub (Mono.Android): Inflate reads its android:layout and puts the result in its place.
using Android.Content;
using Android.Util;

namespace Android.Views;

public sealed class ViewStub : View
{
    /// <summary>
    /// Android's ViewStub starts out GONE, while this one keeps View's default Visible.
    /// </summary>
    public ViewStub(Context context) : base(context) { }
    public ViewStub(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        LayoutResource = AppResources.LayoutId(XmlAttributeSet.Raw(attrs, "layout"));
        if (XmlAttributeSet.Raw(attrs, "inflatedId") is string id) InflatedId = AppResources.Id(id);
    }

    public int LayoutResource { get; set; }
    public int InflatedId { get; set; } = NoId;

    public View Inflate()
    {
        if (Parent is not ViewGroup parent)
            throw new InvalidOperationException("ViewStub must have a non-null ViewGroup viewParent");
        var view = LayoutInflater.From(Context).Inflate(LayoutResource, parent, false);
        if (InflatedId != NoId) view.Id = InflatedId;
        int index = parent.IndexOfChild(this);
        parent.RemoveViewAt(index);
        parent.AddView(view, index, LayoutParameters ?? view.LayoutParameters);
        return view;
    }
}
