/*
 * Draws the repeating help card in the feed. Inflate loads the card layout and binds helpText
 * through Cheeseknife injection, and Render then fills it with the localized banner title. Render
 * depends on Inflate having run first, because helpText is set only by that injection.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using Com.Lilarcor.Cheeseknife;
using Feed.Renderer;
using Logic.Feed.Cards;

namespace EvdeRen.Droid.Classes.Feed.Ui.Renderers
{
    
    public class RepeatingHelpCardRenderer : Renderer<ICard>
    {
        [InjectView(Resource.Id.help_text)]
        private TextView helpText;

        /// <summary>
        /// The JNI-handle constructor ignores its arguments and chains to the parameterless one, so
        /// both paths build the same empty renderer.
        /// </summary>
        public RepeatingHelpCardRenderer(IntPtr ptr, JniHandleOwnership jni) : this()
        {
        }

        public RepeatingHelpCardRenderer()
        {
        }

        public override void Render()
        {
            helpText.Text = Text.Current.RepeatingHelpBannerTitle;
        }

        protected override void HookListeners(View rootView)
        {
            
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            var rootView = layoutInflater.Inflate(Resource.Layout.feed_card_repeating_help_view, parent, false);
            // Injection fills the fields marked with InjectView from this root view; skipping it
            // would leave helpText null when Render runs.
            Cheeseknife.Inject(this, rootView);

            return rootView;
        }

        protected override void SetUpView(View rootView)
        {
        }
    }
}
