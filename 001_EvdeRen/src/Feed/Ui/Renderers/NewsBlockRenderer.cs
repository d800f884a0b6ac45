/*
 * Renders a feed card holding a swipeable pager of news snippets with a circle indicator. The
 * first render creates the pager adapter, sizes the pager and links the indicator. Later renders
 * push the snippets into the existing adapter and relink the indicator only when the adapter
 * reports a change. The renderer listens to its own pager, so analytics events carry the title of
 * the snippet shown.
 */
using AndroidX.ViewPager.Widget;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using FeedRenderer.Exceptions;
using Logic.Feed.Cards;
using Feed.Model;
using Feed.Renderer;
using Feed.Ui.FeedSnippets;
using EvdeRen.Logic;
using EvdeRen.Droid;
using Cheeseknife = Com.Lilarcor.Cheeseknife.Cheeseknife;
using InjectView = Com.Lilarcor.Cheeseknife.InjectView;
using Java.Lang;

namespace Feed.Ui.Renderers
{
    public class NewsBlockRenderer : Renderer<ICard>, ViewPager.IOnPageChangeListener
    {
        [InjectView(Resource.Id.Pager)] private AndroidX.ViewPager.Widget.ViewPager viewPager;
        [InjectView(Resource.Id.Indicator)] private CircleIndicator circleIndicator;

        public NewsBlockRenderer(System.IntPtr ptr, Android.Runtime.JniHandleOwnership jni)
        {
        }

        public NewsBlockRenderer() : base()
        {
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            View rootView = layoutInflater.Inflate(Resource.Layout.news_block_card, parent, false);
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
			FeedSnippetsCardModel cardModel = this.GetCardModel();
			// Registered on every render, so page selection events always reach this renderer's
			// OnPageSelected.
			viewPager.SetOnPageChangeListener(this);
			// A null adapter marks a freshly inflated view. The adapter is built once, using the
			// support fragment manager, which requires the activity to be a FragmentActivity.
			if (viewPager.Adapter == null)
			{
				viewPager.Adapter = new FeedSnippetsViewPagerAdapter(((FragmentActivity)GetActivity()).SupportFragmentManager, cardModel.Snippets.ToArray());
				var layoutParam = new LinearLayout.LayoutParams(Android.Widget.LinearLayout.LayoutParams.MatchParent, MultipleScreens.FeedNewsCardHeight);
                // Height comes from MultipleScreens.FeedNewsCardHeight. A 16 dp top margin is
                // added only when the card has NeedPaddingAbove set.
                layoutParam.SetMargins(0, MultipleScreens.DpToPx(cardModel.NeedPaddingAbove ? 16 : 0), 0, 0);
				viewPager.LayoutParameters = layoutParam;
                circleIndicator.SetViewPager(viewPager);
            }
            else
            {
				// UpdateData reports whether anything changed. Only then is the page reset without
				// animation and the indicator relinked.
				if (((FeedSnippetsViewPagerAdapter)viewPager.Adapter).UpdateData(cardModel.Snippets.ToArray()))
                {
                    viewPager.SetCurrentItem(CalculateCurrentItem(viewPager), false);
                    circleIndicator.SetViewPager(viewPager);
                }
            }
            // Logs the page chosen by CalculateCurrentItem, so an analytics event is sent on every
            // render and not only on swipes.
            OnPageSelected(CalculateCurrentItem(viewPager));
		}

        private int CalculateCurrentItem(AndroidX.ViewPager.Widget.ViewPager viewPager)
        {
			// Steps back one page unless the pager is already on the first page: current item 3
			// gives 2, while 0 stays 0.
			if (viewPager.CurrentItem > 0)
            {
                return viewPager.CurrentItem - 1;
            }
            return viewPager.CurrentItem;
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
			FeedSnippetsCardModel cardModel = this.GetCardModel();
            var properties = new Dictionary<string, string>();
            // The position must index an existing snippet, because the title is read by position.
            properties.Add("Title", cardModel.Snippets[position].Title);
            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.NewsCardSwiped, properties);
        }

        private FeedSnippetsCardModel GetCardModel()
        {
			// Any content that is not a FeedSnippetsCardModel throws a mismatch exception naming
			// its runtime type.
			FeedSnippetsCardModel cardModel = GetContent() as FeedSnippetsCardModel;

            if (cardModel == null)
            {
                throw new global::Ui.Renderes.Exceptions.RendererContentTypeMismatchException(string.Format("NewsBlockCardRenderer can't render instances of {0}", GetContent().GetType()));
            }
            return cardModel;
        }
    }
}
