/*
 * Renders a card with no content of its own. It inflates the blank card layout and binds the
 * renderer to it. Each render only paints the root view with the primary background colour from
 * resources. The card content is never read, so no type check is made.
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

namespace Feed.Ui.Renderers
{
    public class BlankCardRenderer : Renderer<ICard>
    {
        public BlankCardRenderer(System.IntPtr ptr, Android.Runtime.JniHandleOwnership jni)
        {
        }

        public BlankCardRenderer(): base()
        {
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            View rootView = layoutInflater.Inflate(Resource.Layout.blank_card_view, parent, false);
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
            RootView.SetBackgroundColor(GetActivity().Resources.GetColor(Resource.Color.primary_background_color));
        }
    }
}
