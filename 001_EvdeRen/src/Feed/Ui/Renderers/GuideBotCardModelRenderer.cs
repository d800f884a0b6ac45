/*
 * Renders the guide bot card by inflating its layout and binding the guide text view. On each
 * render it fills that view with RemoveTransactionHint from Text.Current. The card content is
 * never read, so every guide bot card shows the same text and no type check is made.
 */
using Android.Views;
using FeedRenderer.Exceptions;
using Logic.Feed.Cards;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Java.Lang;
using Feed.Renderer;
using Cheeseknife = Com.Lilarcor.Cheeseknife.Cheeseknife;
using InjectView = Com.Lilarcor.Cheeseknife.InjectView;
using EvdeRen.Data;

namespace Feed.Ui.Renderers
{
    public class GuideBotCardModelRenderer : Renderer<ICard>
    {
        [InjectView(Resource.Id.GuideText)] private TextView guideText;

        public GuideBotCardModelRenderer(System.IntPtr ptr, Android.Runtime.JniHandleOwnership jni)
        {
        }

        public GuideBotCardModelRenderer(): base()
        {
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            View rootView = layoutInflater.Inflate(Resource.Layout.guide_bot_card, parent, false);
            Cheeseknife.Inject(this, rootView);
            return rootView;
        }

        protected override void HookListeners(View rootView)
        {
        }

        protected override void SetUpView(View rootView)
        {
        }

        public override void Render()
        {
            this.guideText.Text = Text.Current.RemoveTransactionHint;
        }
    }
}
