/*
 * Header view for the main screen's navigation drawer, showing the sync profile, the license plan
 * and the sign-in, buy and try-platinum buttons. The constructor inflates the layout, labels the
 * buttons and forwards their clicks to public events. It sets no texts or visibilities from state.
 * UpdateDrawerHeader must be called to match them to the current settings and license.
 */
using System;
using Android.Views;
using Android.Widget;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Droid.Classes._Activities.MainScreen
{
    public class DrawerHeaderView : LinearLayout
    {
        private readonly TextView _emailText;
        private readonly TextView _planText;
        private readonly Button _loginBtn;
        private readonly Button _buyBtn;
        private readonly Button _tryPlatinumBtn;

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscriber does not
        /// throw.
        /// </summary>
        public event Action BuyBtnClick = () => { };
        public event Action LoginBtnClick = () => { };
        public event Action TryPlatinumBtnClick = () => { };

        public DrawerHeaderView(MainScreenActivity activity) : base(activity)
        {
            Orientation = Orientation.Vertical;
            activity.LayoutInflater.Inflate(Resource.Layout.drawer_header, this);

            _emailText = FindViewById<TextView>(Resource.Id.drawer_header_email);
            _planText = FindViewById<TextView>(Resource.Id.drawer_header_plan);
            _loginBtn = FindViewById<Button>(Resource.Id.drawer_header_login_btn);
            _buyBtn = FindViewById<Button>(Resource.Id.drawer_header_buy_btn);
            _tryPlatinumBtn = FindViewById<Button>(Resource.Id.drawer_header_try_platinum_btn);

            _loginBtn.Text = Text.Current.SignIn;
            _buyBtn.Text = Text.Current.Buy;
            _tryPlatinumBtn.Text = Text.Current.ToTry;

            _loginBtn.Click += (sender, e) => LoginBtnClick();
            _buyBtn.Click += (sender, e) => BuyBtnClick();
            _tryPlatinumBtn.Click += (sender, e) => TryPlatinumBtnClick();
        }

        public void UpdateDrawerHeader()
        {
            var email = IoCContainer.Container.Resolve<ISettingsService>().EmailForSync;
            var licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();

            // A null or empty sync email counts as no profile: the placeholder text shows and the
            // sign-in button appears.
            var hasProfile = !string.IsNullOrEmpty(email);
            _emailText.Text = hasProfile ? email : Text.Current.NoProfile;
            _loginBtn.Visibility = hasProfile ? ViewStates.Gone : ViewStates.Visible;

            // The plan line reads platinum or premium, and it is shown only when a license is
            // held.
            _planText.Text = licenseManager.HasPlatinumLicense ? Text.Current.PlatinumTitle : Text.Current.PremiumVersion;
            _planText.Visibility = licenseManager.HasLicense ? ViewStates.Visible : ViewStates.Gone;
            // Buy shows only without a license; try-platinum shows whenever platinum is not held,
            // premium holders included.
            _buyBtn.Visibility = licenseManager.HasLicense ? ViewStates.Gone : ViewStates.Visible;
            _tryPlatinumBtn.Visibility = licenseManager.HasPlatinumLicense ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
