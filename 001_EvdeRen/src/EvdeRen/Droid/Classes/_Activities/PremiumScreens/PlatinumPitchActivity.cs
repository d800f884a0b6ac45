/*
 * Shows the platinum upgrade pitch and closes with Ok after a purchase or with Canceled on
 * refusal. OnCreate resolves services from the IoC container first, because the layout choice
 * depends on the license and sale state. It then injects views, prepares the sale data, wires the
 * buttons view and styles the title. The buttons view owns the billing controller, so purchase
 * results arriving in OnActivityResult are passed on to it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using AndroidX.Core.Content;
using View = Android.Views.View;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Data;
using EvdeRen.Droid.Classes.Premium;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Services;
using EvdeRen.Premium;
using Logic.SaleSpace;


namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/ThemeLight", Exported = true, Name = "com.torrovan.evderen.material.PlatinumPitchActivity")]
    public class PlatinumPitchActivity : CustomActivity
    {
        [InjectView(Resource.Id.platinum_buttons_view_base)]
        PlatinumButtonsViewBase buttonsView;

        [InjectView(Resource.Id.platinum_pitch_title)]
        TextView textViewTitle;

        [InjectView(Resource.Id.platinum_pitch_refuse)]
        TextView refuseBtn;

        IPlatinumPitchFactory pitchFactory;
        ISettingsService settingsService;
        ILicenseManager licenseManager;
        PremiumFromScreenEnum fromScreen;
        ISaleManager saleManager;
        IAnalyticsService analyticService;
        bool showSalePitch;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ResolveDependencies();
            // A missing from_screen extra yields the enum member whose value is 0.
            fromScreen = (PremiumFromScreenEnum)Intent.GetIntExtra("from_screen", 0);
            // The sale layout overrides both license layouts, so a licensed user during a sale
            // still sees platinum_pitch_sale.
            int contentLayoutResourceId = licenseManager.HasLicense ? Resource.Layout.platinum_pitch_with_license : Resource.Layout.platinum_pitch;
            showSalePitch = saleManager.IsSaleEnabled();

            if (showSalePitch)
            {
                contentLayoutResourceId = Resource.Layout.platinum_pitch_sale;
            }

            SetContentView(contentLayoutResourceId);

            // Injection must follow SetContentView so the InjectView fields are found in the
            // chosen layout; buttonsView and the text views are used right after.
            Cheeseknife.Inject(this);

            InitData();

            buttonsView.SuccessfullPurchase += HandleSucessfullPurchase;
            // Runs after InitData, so a sale-driven change of fromScreen is the source the buttons
            // view records and logs.
            buttonsView.SetFromScreen(fromScreen);
            InitTextBlock();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            buttonsView.BillController.HandleOnActivityResult(requestCode, resultCode, data);
        }

        private void InitData()
        {
            // DateTime.MinValue means no sale date was ever stored, so only the first sale-sourced
            // visit stamps it. This check uses the intent's source, before the override below.
            if (fromScreen == PremiumFromScreenEnum.FromIosTap && settingsService.SaleShownDate == DateTime.MinValue)
            {
                settingsService.SaleShownDate = DateTime.Now;
            }

            pitchFactory.ResolveProviders();

            var saleService = IoCContainer.Container.Resolve<ISaleService>();

            if (saleService.NeedShowSale)
            {
                fromScreen = PremiumFromScreenEnum.FromIosTap;
            }
        }

        private void ResolveDependencies()
        {
            pitchFactory = IoCContainer.Container.Resolve<IPlatinumPitchFactory>();
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            saleManager = IoCContainer.Container.Resolve<ISaleManager>();
            analyticService = IoCContainer.Container.Resolve<IAnalyticsService>();
        }

        private void InitTextBlock()
        {
            string title = pitchFactory.TextFormatter.GetPitchTitle();
            textViewTitle.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf");
            textViewTitle.SetText(Html.FromHtml(title), TextView.BufferType.Spannable);

            if (showSalePitch)
            {
                var spannable = new SpannableString(title);
                // Colors the title from its start through the first '!'. For "Sale! Now" the index
                // is 4 and the span runs from 0 to 5, covering "Sale!". With no '!' the index is
                // -1 and the span is empty.
                var exclamationPointIndex = title.IndexOf('!');
                spannable.SetSpan(new ForegroundColorSpan(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.red_hagia_sophia))),
                                  0,
                                  exclamationPointIndex + 1,
                                  SpanTypes.ExclusiveExclusive);
                // Replaces the HTML-rendered text set above with the raw title string plus the
                // color span.
                textViewTitle.TextFormatted = spannable;
            }

            refuseBtn.Text = Text.Current.PlatinumRefuse.ToUpper();
            refuseBtn.Click += OnRefuseClick;
        }

        private void OnRefuseClick(object sender, System.EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        private void HandleSucessfullPurchase()
        {
            // A licensed user without a sync email goes to signup with the success popup flag,
            // unless the pitch came from the home-screen push; the pitch then closes with Ok in
            // every case.
            if (fromScreen != PremiumFromScreenEnum.FromMobilePublicHomeScreenPush && string.IsNullOrEmpty(settingsService.EmailForSync) && licenseManager.HasLicense)
            {
                var intent = new Intent(this, typeof(SignupActivity));
                intent.PutExtra("ShowSuccessfullPurchasePopup", true);
                StartActivity(intent);
            }

            SetResult(Result.Ok);
            Finish();
        }
    }
}
