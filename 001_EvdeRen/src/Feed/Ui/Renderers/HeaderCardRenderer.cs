/*
 * Renders the feed header card, which shows a date. SetUpView applies the Roboto Medium typeface
 * to the date view. Render casts the bound content to HeaderCardModel and writes its Date,
 * formatted by ToFeedHeaderDate.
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
using Feed.Model;
using EvdeRen.Data;
using Cheeseknife = Com.Lilarcor.Cheeseknife.Cheeseknife;
using InjectView = Com.Lilarcor.Cheeseknife.InjectView;

namespace Feed.Ui.Renderers
{
    public class HeaderCardRenderer : Renderer<ICard>
    {
        [InjectView(Resource.Id.DateTimeText)] private TextView dateTimeString;

        public HeaderCardRenderer(System.IntPtr ptr, Android.Runtime.JniHandleOwnership jni)
        {
        }

        public HeaderCardRenderer(): base()
        {
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            View rootView = layoutInflater.Inflate(Resource.Layout.header_card, parent, false);
            Cheeseknife.Inject(this, rootView);
            return rootView;
        }

        protected override void HookListeners(View rootView)
        {
        }

        protected override void SetUpView(View rootView)
        {
            // Uses the field injected during Inflate, so Inflate must already have run for the
            // view to be bound.
            this.dateTimeString.Typeface = EvdeRen.Droid.TypeFaces.GetTypeFace(rootView.Context, "Roboto-Medium.ttf");
        }

        public override void Render()
        {
			HeaderCardModel model = GetContent() as HeaderCardModel;

            // Any content that is not a HeaderCardModel throws a mismatch exception naming its
            // runtime type.
            if (model == null)
            {
                throw new global::Ui.Renderes.Exceptions.RendererContentTypeMismatchException(string.Format("Header render can't render instances of {0}", GetContent().GetType()));
            }
            this.dateTimeString.Text = model.Date.ToFeedHeaderDate();
        }
    }
}
