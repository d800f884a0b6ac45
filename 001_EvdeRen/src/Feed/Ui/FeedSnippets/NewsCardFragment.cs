/*
 * Displays a single news or guide snippet inside the feed pager and handles its actions.
 * NewInstance flattens a FeedSnippetModel into the arguments bundle, and each Get accessor reads
 * one key back, so the view can be rebuilt from those values after recreation. OnCreateView fills
 * the texts, sizes the body image and starts asynchronous bitmap loads. Tapping the card or its
 * button asks FeedSnippetIntentResolver for an intent. The close button opens a dialog whose
 * callbacks hide this snippet, hide all ads, or send an unlicensed user to the premium screen, and
 * then ask the hosting FeedActivity to refresh the snippet cards.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Data;
using EvdeRen.Data.Feed;
using EvdeRen.Data.Common;
using EvdeRen.Droid;
using Logic.Feed.Snippets;
using AndroidX.Fragment.App;
using EvdeRen.Logic;
using EvdeRen.Droid.Classes.Feed.Ui.FeedNewsSnippets;
using EvdeRen.Logic.License;
using EvdeRen.Droid.Premium;
using EvdeRen.Premium;
using Feed.Model;
using AndroidX.AppCompat.App;
using Utils.BitmapProcessor;
using Logic.Categories;
using Evderen.Services.CommonLogic.Common;
using Services.CommonLogic.Common;

namespace Feed.Ui.FeedSnippets
{
    public class NewsCardFragment : Fragment
    {
        #region Widgets

        [InjectView(Resource.Id.FeedNewsCardNameTextView)]
        private TextView name;

        [InjectView(Resource.Id.FeedNewsCardIconImageView)]
        private ImageView icon;

        [InjectView(Resource.Id.FeedNewsCardTitleTextView)]
        private TextView title;

        [InjectView(Resource.Id.FeedNewsCardContentTextView)]
        private TextView content;

        [InjectView(Resource.Id.FeedNewsCardImageView)]
        private ImageView image;

        [InjectView(Resource.Id.FeedNewsCardButton)]
        private TextView btn;

        [InjectView(Resource.Id.FeedNewsCardCloseButton)]
        private ImageButton btnClose;

        #endregion

        private IAnalyticsService analyticsService;

        private ILicenseManager licenseManager;

        private IBitmapByteArrayProcessor bitmapByteArrayProcessor;

        private ICategoryLimitsFactory categoryLimitsFactory;

        private ISettingsService settingsService;

        private IPromoCardsService promoCardsService;

        private IDateTimeService dateTimeService;

        private IPremiumActivityIntentFactory premiumActivityIntentFactory;

        /// <summary>
        /// Built from the same license, analytics, limits and premium services resolved here, and
        /// used only to turn a card tap into an intent.
        /// </summary>
        private FeedSnippetIntentResolver feedSnippetIntentResolver;

        /// <summary>
        /// Android recreates fragments through this parameterless constructor, so every service is
        /// resolved from the IoC container here rather than passed in.
        /// </summary>
        public NewsCardFragment()
        {
            analyticsService = IoCContainer.Container.Resolve<IAnalyticsService>();
            licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            bitmapByteArrayProcessor = IoCContainer.Container.Resolve<IBitmapByteArrayProcessor>();
            categoryLimitsFactory = IoCContainer.Container.Resolve<ICategoryLimitsFactory>();
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            promoCardsService = IoCContainer.Container.Resolve<IPromoCardsService>();
            dateTimeService = IoCContainer.Container.Resolve<IDateTimeService>();
            premiumActivityIntentFactory = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>();
            feedSnippetIntentResolver = new FeedSnippetIntentResolver(analyticsService, licenseManager, categoryLimitsFactory, premiumActivityIntentFactory);
        }

        /// <summary>
        /// Keys must match the Get accessors below. Priority is not written here, so GetPriority
        /// returns the bundle default of 0 for fragments built this way.
        /// </summary>
        public static NewsCardFragment NewInstance(FeedSnippetModel newsCardModel)
        {
            var newsFragment = new NewsCardFragment();
            var arguments = new Bundle();
            arguments.PutString("FeedNewsCardSnippetUid", newsCardModel.Uid);
            arguments.PutString("FeedNewsCardSubjectKey", newsCardModel.Subject);
            arguments.PutString("FeedNewsCardTitle", newsCardModel.Title);
            arguments.PutString("FeedNewsCardContent", newsCardModel.Content);
            arguments.PutByteArray("FeedNewsCardIcon", newsCardModel.Icon);
            arguments.PutByteArray("FeedNewsCardBodyPicture", newsCardModel.BodyPicture);
            arguments.PutString("FeedNewsCardActionTitle", newsCardModel.ActionTitle);
            arguments.PutString("FeedNewsCardActionLink", newsCardModel.ActionLink);
            // The enum is stored as its int value and cast back in GetFeedSnippetType.
            arguments.PutInt("FeedNewsCardSnippetType", (int)newsCardModel.Type);
            newsFragment.Arguments = arguments;
            return newsFragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent; the body image's layout parameters are set explicitly
            // below instead.
            View view = inflater.Inflate(Resource.Layout.news_card_fragment, null);
            // Injection has to come before any widget access in this method.
            Cheeseknife.Inject(this, view);

            name.Typeface = content.Typeface = TypeFaces.GetTypeFace(view.Context, "Roboto-Regular.ttf");
            title.Typeface = btn.Typeface = TypeFaces.GetTypeFace(view.Context, "Roboto-Medium.ttf");

            // Only News snippets can be dismissed; Guide and other types hide the close button.
            btnClose.Visibility = GetFeedSnippetType() == FeedSnippetType.News ? ViewStates.Visible : ViewStates.Gone;
            name.Text = GetSubject();
            title.Text = GetTitle();
            content.Text = GetContent();

            // The body image has a fixed 2:1 ratio: for a width of 600 px the height is (int)(600
            // * 0.5) = 300.
            image.LayoutParameters = new LinearLayout.LayoutParams(MultipleScreens.FeedNewsCardBodyImageWidth, (int)(MultipleScreens.FeedNewsCardBodyImageWidth * 0.5));

            // The icon is loaded at 16 dp square. The last argument is a string built from title
            // and content with an Icon suffix, so it differs from the one passed for the body
            // picture below.
            bitmapByteArrayProcessor.LoadBitmapToImageViewAsync(icon, GetIconByteArray(), MultipleScreens.DpToPx(16),
                MultipleScreens.DpToPx(16), GetTitle() + GetContent() + "Icon");
            // Loaded at the same size the ImageView was given above.
            bitmapByteArrayProcessor.LoadBitmapToImageViewAsync(image, GetBodyPictureByteArray(),
                MultipleScreens.FeedNewsCardBodyImageWidth, (int)(MultipleScreens.FeedNewsCardBodyImageWidth * 0.5),
                GetTitle() + GetContent());

            btn.Text = GetActionTitle();

            // The whole card and the action button share one handler, so both open the same
            // target.
            view.Click += OnCardClick;
            btn.Click += OnCardClick;
            btnClose.Click += OnBtnCloseClick;
            return view;
        }

        /// <summary>
        /// The dialog depends on AdWasHidden. Before any snippet has been hidden, it offers hide or
        /// cancel and reports to OnHideCardDialogCallback. After that, it adds a HideAllAds label
        /// as the second button, passes cancel in the next slot and reports to
        /// OnHideAllCardsDialogCallback.
        /// </summary>
        private void OnBtnCloseClick(object sender, EventArgs e)
        {
            Console.WriteLine("Trolol i am driver nloe and i like to be that way. seems to be interseting problem.");
            if (!settingsService.AdWasHidden)
            {
                DialogHelper.ShowAlert(Context as AppCompatActivity,
                    Text.Current.HideAd,
                    string.Empty,
                    Text.Current.HideAd,
                    Text.Current.CancelButton,
                    string.Empty,
                    OnHideCardDialogCallback,
                    string.Empty,
                    true,
                    true);
            }
            else
            {
                DialogHelper.ShowAlert(Context as AppCompatActivity,
                    Text.Current.HideAd,
                    string.Empty,
                    Text.Current.HideAd,
                    Text.Current.HideAllAds,
                    Text.Current.CancelButton,
                    OnHideAllCardsDialogCallback,
                    string.Empty,
                    true,
                    true);
            }
        }

        /// <summary>
        /// Positive hides just this snippet. Negative hides all ads, but only for licensed users.
        /// Other actions do nothing.
        /// </summary>
        private void OnHideAllCardsDialogCallback(ActionButtonEnum action)
        {
            switch (action)
            {
                case ActionButtonEnum.Positive:
                    OnHideSnippetClick();
                    break;
                case ActionButtonEnum.Negative:
                    // Unlicensed users are sent to the premium screen and no setting changes.
                    if (!licenseManager.HasLicense)
                    {
                        ShowPremiumScreen(PremiumFromScreenEnum.PromoCards);
                        return;
                    }
                    // AdWasHidden is set as well, so later close taps keep showing the hide-all
                    // dialog.
                    settingsService.AdWasHidden = true;
                    settingsService.HideAds = true;
                    UpdateFeedSnippetCards();
                    break;
            }
        }

        private void ShowPremiumScreen(PremiumFromScreenEnum fromScreen)
        {
            var intent = premiumActivityIntentFactory.Create(Context, fromScreen);
            StartActivity(intent);
        }

        /// <summary>
        /// Requires the host context to be a FeedActivity, which rebuilds the snippet cards after a
        /// hide.
        /// </summary>
        private void UpdateFeedSnippetCards()
        {
            (Context as FeedActivity).UpdateFeedSnippetCards();
        }

        /// <summary>
        /// Only the positive button acts; any other choice leaves the snippet in place.
        /// </summary>
        private void OnHideCardDialogCallback(ActionButtonEnum action)
        {
            if (action == ActionButtonEnum.Positive)
            {
                OnHideSnippetClick();
                return;
            }
            Console.WriteLine(" ********* OnHideCardDialogCallback");
        }

        /// <summary>
        /// Hiding a snippet requires a license: without one, the premium screen opens and nothing
        /// is recorded.
        /// </summary>
        private void OnHideSnippetClick()
        {
            if (!licenseManager.HasLicense)
            {
                ShowPremiumScreen(PremiumFromScreenEnum.PromoCards);
                return;
            }
            // Recording that a snippet was hidden switches the close button to the hide-all dialog
            // next time. The snippet is then hidden by uid and the feed is refreshed.
            settingsService.AdWasHidden = true;
            promoCardsService.HideSnippet(GetFeedSnippetUid());
            UpdateFeedSnippetCards();
        }

        private void OnCardClick(object sener, EventArgs e)
        {
            var feedSnippetType = GetFeedSnippetType();
            // The resolver picks the target from type, title and action link, and the returned
            // intent is started directly.
            var intent = feedSnippetIntentResolver.GetButtonClickAction(Context, feedSnippetType, GetTitle(), GetActionLink());
            StartActivity(intent);
        }

        /// <summary>
        /// Clearing the drawables drops the image views' references to their bitmaps. The views are
        /// still null if OnCreateView never ran, which the checks allow for. A collection of
        /// generations 0 and 1 is then requested.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (icon != null)
            {
                icon.SetImageDrawable(null);
            }
            if (image != null)
            {
                image.SetImageDrawable(null);
            }
            GC.Collect(1);
        }

        /// <summary>
        /// Each accessor reads the Arguments bundle, so it works only after NewInstance has set it.
        /// A missing key gives null for strings and byte arrays.
        /// </summary>
        public string GetFeedSnippetUid()
        {
            return Arguments.GetString("FeedNewsCardSnippetUid");
        }

        public string GetSubject()
        {
            return Arguments.GetString("FeedNewsCardSubjectKey");
        }

        public string GetTitle()
        {
            return Arguments.GetString("FeedNewsCardTitle");
        }

        public string GetContent()
        {
            return Arguments.GetString("FeedNewsCardContent");
        }

        public byte[] GetIconByteArray()
        {
            return Arguments.GetByteArray("FeedNewsCardIcon");
        }

        public byte[] GetBodyPictureByteArray()
        {
            return Arguments.GetByteArray("FeedNewsCardBodyPicture");
        }

        public string GetActionTitle()
        {
            return Arguments.GetString("FeedNewsCardActionTitle");
        }

        public string GetActionLink()
        {
            return Arguments.GetString("FeedNewsCardActionLink");
        }

        /// <summary>
        /// Returns 0 unless a priority was stored, since GetInt falls back to 0.
        /// </summary>
        public int GetPriority()
        {
            return Arguments.GetInt("FeedNewsCardPriority");
        }

        /// <summary>
        /// Casts the stored int back to the enum; a missing key yields the enum value cast from 0.
        /// </summary>
        public FeedSnippetType GetFeedSnippetType()
        {
            return (FeedSnippetType)Arguments.GetInt("FeedNewsCardSnippetType");
        }
    }
}
