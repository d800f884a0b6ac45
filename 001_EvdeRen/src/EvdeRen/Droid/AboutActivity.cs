/*
 * Builds the About screen from Text.Current strings and the app version, and adds two bottom
 * panels, one for social networks and one for privacy policy, that slide up over a dimming shadow
 * view. The panel buttons, the shadow and the network buttons all call ChangePanelVisibility with
 * the shared open flags. That method decides from each flag which way to animate the panel's y
 * position. Tapping the shadow slides away any open panel. Each network button closes the panel
 * and then starts the intent that SocialHelper builds.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using Console = System.Console;
using AndroidX.AppCompat.Widget;
using Android.Animation;
using AndroidX.AppCompat.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    [Activity(
        Name = "com.torrovan.evderen.material.AboutActivity", 
        Theme = "@style/ThemeLight", 
        LaunchMode = LaunchMode.SingleTop, 
        ParentActivity = typeof(SettingsActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", 
        Value = "com.torrovan.evderen.material.SettingsActivity")]
    public class AboutActivity : CustomActivity
    {
        private Toolbar _toolbar;
        private LinearLayout _socialNetworksPanel;
        private LinearLayout _privacyPolicyPanel;
        private View _shadowView;
        /// <summary>
        /// These flags record whether each panel is currently slid into view. They are passed to
        /// ChangePanelVisibility as its open argument, and the shadow handler reads them to decide
        /// which panels to slide away.
        /// </summary>
        private bool _socialPanelOpen;
        private bool _privacyPolicyPanelOpen;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.about);

            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Text.Current.About;
            
            var snippetTitle = FindViewById<TextView>(Resource.Id.about_programmersnippetsystem_title);
            var version = FindViewById<TextView>(Resource.Id.about_version);
            var content = FindViewById<TextView>(Resource.Id.about_ck_content);
            snippetTitle.Text = Text.Current.SnippetTitle1;
            // The version label joins a fixed prefix with the version name from AppVersion, rather
            // than using a Text.Current entry.
            version.Text = $"Версия {AppVersion.GetVersionName()}";
            content.Text = Text.Current.AboutCkContent;

            var socialNetworksBtnText = FindViewById<TextView>(Resource.Id.about_snetworks_btn);
            var privacyPolicyBtnText = FindViewById<TextView>(Resource.Id.about_privpolicy_btn);
            socialNetworksBtnText.Text = Text.Current.SocialNetworks;
            privacyPolicyBtnText.Text = Text.Current.PrivacyPolicy;

            // The current flag is passed as open, so a closed panel (false) slides up into view.
            // The shadow is shown so that a tap outside the panel can close it. The handler reads
            // _shadowView and the panel fields when it runs, after OnCreate has assigned them
            // further down.
            socialNetworksBtnText.Click += (sender, e) =>
            {
                Console.WriteLine(" ****** AboutActivity :: Social Networks");
                ChangePanelVisibility(_socialNetworksPanel, _socialPanelOpen);
                _shadowView.Visibility = ViewStates.Visible;
                _socialPanelOpen = true;
            };

            privacyPolicyBtnText.Click += (sender, e) =>
            {
                Console.WriteLine(" ****** AboutActivity :: Privacy Btn");
                ChangePanelVisibility(_privacyPolicyPanel, _privacyPolicyPanelOpen);
                _shadowView.Visibility = ViewStates.Visible;
                _privacyPolicyPanelOpen = true;
            };

            _shadowView = FindViewById(Resource.Id.list_shadow);
            // The shadow starts hidden and appears only once a panel is opened.
            _shadowView.Visibility = ViewStates.Gone;
            // Open panels slide away in 150 ms instead of the default 500 ms. The shadow is only
            // tappable while visible, so the toggle on the last line hides it.
            _shadowView.Click += (sender, e) =>
            {
                if(_socialPanelOpen)
                {
                    ChangePanelVisibility(_socialNetworksPanel, _socialPanelOpen, 150);
                    _socialPanelOpen = false;
                }
                if(_privacyPolicyPanelOpen)
                {
                    ChangePanelVisibility(_privacyPolicyPanel, _privacyPolicyPanelOpen, 150);
                    _privacyPolicyPanelOpen = false;
                }
                _shadowView.Visibility = _shadowView.Visibility == ViewStates.Gone ? ViewStates.Visible : ViewStates.Gone;
            };

            _socialNetworksPanel = FindViewById<LinearLayout>(Resource.Id.about_snetworks_ll);
            _privacyPolicyPanel = FindViewById<LinearLayout>(Resource.Id.about_privpolicy_ll);
            // Both panels start at y = AvailableScreenHeight, just past the bottom edge, so the
            // first opening animation slides them up from out of view.
            _socialNetworksPanel.SetY(MultipleScreens.AvailableScreenHeight);
            _privacyPolicyPanel.SetY(MultipleScreens.AvailableScreenHeight);

            FindViewById<TextView>(Resource.Id.about_facebook_title).Text = Text.Current.Facebook;
            FindViewById<TextView>(Resource.Id.about_twatter_title).Text = Text.Current.Twitter;
            FindViewById<TextView>(Resource.Id.about_ckblog_title).Text = Text.Current.BlogTitle;

            var socialNetwork01Btn = FindViewById<ImageButton>(Resource.Id.about_facebook);
            var socialNetwork02Btn = FindViewById<ImageButton>(Resource.Id.about_twitter);
            var socialNetwork03Btn = FindViewById<ImageButton>(Resource.Id.about_ckblog);

            // The panel closes in 20 ms before the network's intent starts, so the panel is not
            // left up when the user returns.
            socialNetwork01Btn.Click += (sender, e) =>
            {
                ChangePanelVisibility(_socialNetworksPanel, _socialPanelOpen, 20);
                _socialPanelOpen = false;
                this.StartActivity(SocialHelper.GetOpenFacebookIntent(this));
            };
            socialNetwork02Btn.Click += (sender, e) =>
            {
                ChangePanelVisibility(_socialNetworksPanel, _socialPanelOpen, 20);
                _socialPanelOpen = false;
                this.StartActivity(SocialHelper.GetOpenTwitterIntent(this));
            };
            socialNetwork03Btn.Click += (sender, e) =>
            {
                ChangePanelVisibility(_socialNetworksPanel, _socialPanelOpen, 20);
                _socialPanelOpen = false;
                this.StartActivity(SocialHelper.GetOpenCKBlogInent(this));
            };
        }

        /// <summary>
        /// An open value of true means the panel is showing, so it is moved to
        /// AvailableScreenHeight, out of view. A value of false puts its top at
        /// AvailableScreenHeight minus MeasuredHeight, flush with the bottom. For example, with a
        /// height of 1800 and a 400 px panel, showing it animates y to 1400. This depends on the
        /// panel already having been measured.
        /// </summary>
        private void ChangePanelVisibility(View panel, bool open, int duration = 500)
        {
            ObjectAnimator anim;
            if (open)
            {
                anim = ObjectAnimator.OfFloat(panel, "y", MultipleScreens.AvailableScreenHeight);
            }
            else
            {
                anim = ObjectAnimator.OfFloat(panel, "y",
                    MultipleScreens.AvailableScreenHeight - panel.MeasuredHeight);
            }

            anim.SetDuration(duration);
            anim.Start();
        }
    }
}
