/*
 * Base item view that resolves the Halloween sale, sale and promo managers when created, and keeps
 * an EditMode flag. Subclasses call CreateLockIcon to build a hidden icon in the top-right corner.
 * The icon's drawable and size depend on whether a sale or an announcement is on.
 */
using EvdeRen.Droid.Promo;
using Logic.HalloweenSale;
using Logic.SaleSpace;
using static EvdeRen.Droid.MultipleScreens;
using static EvdeRen.Logic.IoCContainer;

namespace EvdeRen.Droid;

public class ItemView : BaseItemView
{
    private IHalloweenSaleManager halloweenSaleManager;
    private ISaleManager saleManager;
    private IPromoManager promoManager;

    public bool EditMode { get; private set; }

    /// <summary>
    /// Does not run Initialize, so the managers stay null; GetResource, GenerateLp and
    /// IsSaleEnabled need them.
    /// </summary>
    public ItemView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho) { }

    public ItemView(Context context) : base(context)
    {
        Initialize();
    }

    public ItemView(Context context, IAttributeSet attr) : base(context, attr)
    {
        Initialize();
    }

    private void Initialize()
    {
        halloweenSaleManager = Container.Resolve<IHalloweenSaleManager>();
        saleManager = Container.Resolve<ISaleManager>();
        promoManager = Container.Resolve<IPromoManager>();

        EditMode = false;
    }

    public virtual void EnableEditMode()
    {
        EditMode = true;
    }

    public virtual void DisableEditMode()
    {
        EditMode = false;
    }
    /// <summary>
    /// An existing icon is returned unchanged; only a null argument makes a new one.
    /// </summary>
    protected ImageView CreateLockIcon(ImageView lockIcon)
    {
        if (lockIcon == null)
        {
            int resource = GetResource();
            return CreateIcon(resource, lockIcon);
        }
        else
        {
            return lockIcon;
        }
    }

    protected ImageView CreateIcon(int resource, ImageView lockIcon)
    {
        // Assigning the parameter does not affect the caller's variable, so the new icon reaches
        // the caller only through the return value; it starts invisible.
        lockIcon = new ImageView(Context);
        lockIcon.Visibility = ViewStates.Invisible;
        lockIcon.SetImageResource(resource);
        lockIcon.LayoutParameters = GenerateLp();

        return lockIcon;
    }

    protected int GetResource()
    {
        // An active announcement gives halloween_icon whether or not a sale is on; a sale alone
        // gives promo_icon; neither gives lock_icon.
        if(IsSaleEnabled() || promoManager.AnnouncementEnabled)
        {
            if(!promoManager.AnnouncementEnabled)
            {
                return Resource.Drawable.promo_icon;
            }

            return Resource.Drawable.halloween_icon;
        }

        return Resource.Drawable.lock_icon;
    }

    protected FrameLayout.LayoutParams GenerateLp()
    {
        // With a sale or announcement the icon wraps its content; otherwise it uses fractions of
        // the coin diameter, so a diameter of 200 gives 60 wide and 76 high.
        var width = (IsSaleEnabled() || promoManager.AnnouncementEnabled) ? LayoutParams.WrapContent : (int)(CoinDiameter * 0.3);
        var height = (IsSaleEnabled() | promoManager.AnnouncementEnabled) ? LayoutParams.WrapContent : (int)(CoinDiameter * 0.38);

        var lp = new FrameLayout.LayoutParams(width, height) { Gravity = GravityFlags.Top | GravityFlags.Right };
        // Sits 15 dp from the top and the right edge.
        lp.SetMargins(0, DpToPx(15), DpToPx(15), 0);

        return lp;
    }

    protected bool IsSaleEnabled()
    {
        // True if either sale manager reports an active sale.
        return halloweenSaleManager.IsSaleEnabled() || saleManager.IsSaleEnabled();
    }
}
