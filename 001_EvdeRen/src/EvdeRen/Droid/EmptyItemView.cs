/*
 * An item view with no content, sized to the standard item width and full height (-1 is
 * MatchParent), which holds a slot in a row.
 */
namespace EvdeRen.Droid;

public class EmptyItemView : ItemView
{
    public EmptyItemView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho) { }

    public EmptyItemView(Context context) : base(context)
    {
        Initialize();
    }

    public EmptyItemView(Context context, IAttributeSet attr) : base(context, attr)
    {
        Initialize();
    }

    private void Initialize()
    {
        LayoutParameters = new LinearLayout.LayoutParams(MultipleScreens.ItemWidth, -1);
    }
}
