/*
 * Base view for items that take part in coin drag-and-drop. It implements ICoinEventListener with
 * do-nothing handlers for subclasses to override, and it can locate the container that holds it.
 */
namespace EvdeRen.Droid;

public class BaseItemView : FrameLayout, ICoinEventListener
{
    public bool IsActive { get; set; } = true;

    public BaseItemView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho) { }

    public BaseItemView(Context context) : base(context) { }

    public BaseItemView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public BaseItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

    public View FindParentItemsContainer()
    {
        // Walks up the parent chain and returns the nearest ItemsContainer, SmsItemsContainer or
        // SelectableItemsContainer, or null when none of them is an ancestor.
        IViewParent parent = Parent;
        while (parent != null)
        {
            if (parent is ItemsContainer || parent is SmsItemsContainer || parent is SelectableItemsContainer)
            {
                return (View)parent;
            }
            parent = parent.Parent;
        }
        return null;
    }

    public virtual void OnCoinOver(CoinEventArgs e) { }

    public virtual void OnCoinOut(CoinEventArgs e) { }

    public virtual bool OnCoinDropping(CoinEventArgs e) => false;

    public virtual void OnCoinDropped(CoinEventArgs e) { }

    public virtual void TakeCoinOut(bool isCoinOut, int ms = 100) { }
}
