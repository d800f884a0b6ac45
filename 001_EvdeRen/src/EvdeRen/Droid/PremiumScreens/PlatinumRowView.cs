/*
 * Shows one feature row in a purchase screen: a text label plus premium and platinum marks.
 * Initialize inflates the row layout into this view, binds the fields marked with InjectView
 * through Cheeseknife, and then sets the typeface and both mark images. The two visibility
 * properties hide their marks differently: a hidden premium mark keeps its space, while a hidden
 * platinum mark collapses. ActivateSaleMode removes the premium mark and swaps the platinum image.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;

namespace EvdeRen.Droid.PremiumScreens
{
    public class PlatinumRowView:RelativeLayout
    {
        #region Inject

        [InjectView(Resource.Id.textView)]
        private TextView textView;

        [InjectView(Resource.Id.iv_premium)]
        private ImageView markPremium;

        [InjectView(Resource.Id.iv_platinum)]
        private ImageView markPlatinum;

        #endregion

        public PlatinumRowView(Context context):base(context)
        {
            Initialize();
        }

        public PlatinumRowView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PlatinumRowView(Context context, IAttributeSet attrs, int defStyle):
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Full parent width, with the height wrapping the inflated content.
            LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            var view = ((LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService))
                .Inflate(Resource.Layout.purchase_feature_row, this);

            // Must run before any field use, because every remaining line of Initialize
            // dereferences an injected view.
            Cheeseknife.Inject(this, view);

            var light = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");

            textView.Typeface = light;
            
            markPremium.SetImageResource(Resource.Drawable.premium_icon);
            markPlatinum.SetImageResource(Resource.Drawable.platinum_icon);
        }

        public void SetText(string text)
        {
            textView.Text = text;
        }

        public bool MarkPremiumVisibility
        {
            get { return markPremium.Visibility == Android.Views.ViewStates.Visible; }
            // Invisible keeps the mark's space, so the row layout does not shift when the premium
            // mark is hidden.
            set { markPremium.Visibility = value?Android.Views.ViewStates.Visible: Android.Views.ViewStates.Invisible; }                    
        }

        public bool MarkPlatinumVisibility
        {
            get { return markPlatinum.Visibility == Android.Views.ViewStates.Visible; }
            // Gone, unlike the premium setter, lets the layout close up the space of the platinum
            // mark.
            set { markPlatinum.Visibility = value ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone; }
        }        

        public void HighlightPlatinum()
        {
            // Changes only the background behind the mark; its image stays as it was.
            markPlatinum.SetBackgroundResource(Resource.Drawable.premium_background);
        }

        public void ActivateSaleMode()
        {
            // Gone collapses the premium slot, and the platinum mark then shows the gift-card
            // image in place of its normal icon.
            markPremium.Visibility = Android.Views.ViewStates.Gone;
            markPlatinum.SetImageResource(Resource.Drawable.ic_baseline_card_giftcard_24);
        }
    }
}
