/*
 * Hosts the history statistics screen, with a toolbar that has up navigation and tabs bound to a
 * pager of history pages. Without a license, lock icons show on the income and expense tabs, and
 * the first tab is selected on each resume. In that state, moving to page 1 or 2 also snaps back
 * to page 0 and opens the premium screen. The right padding of each lock icon is computed once
 * from a third of the screen width and the measured width of its tab label.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using EvdeRen.Data;
using Google.Android.Material.Tabs;
using EvdeRen.Droid.Premium;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Premium;
using AndroidX.ViewPager.Widget;
using static AndroidX.ViewPager.Widget.ViewPager;
using Android.Graphics;
using EvdeRen.Droid.Intro;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using Android.Views;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.StatisticsHistoryActivity", Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop, ParentActivity = typeof(MainScreenActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class StatisticsHistoryActivity : CustomActivity, IOnPageChangeListener
    {
        private ViewPager _viewPager;
        private HistoryPagerAdapter _pagerAdapter;
        private TabLayout _tabs;
        private ImageView _incomesLock;
        private ImageView _expensesLock;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_history_stats);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.Title = Text.Current.SpendingsHistory;

            _viewPager = FindViewById<ViewPager>(Resource.Id.view_pager);
            _pagerAdapter = new HistoryPagerAdapter(SupportFragmentManager);
            _viewPager.Adapter = _pagerAdapter;
            // Up to three pages on each side stay alive offscreen, so nearby pages are not rebuilt
            // while swiping.
            _viewPager.OffscreenPageLimit = 3;

            _tabs = FindViewById<TabLayout>(Resource.Id.history_stats_tabs);
            _tabs.SetupWithViewPager(_viewPager);
            // The activity itself is the listener, so OnPageSelected can enforce the license
            // check.
            _viewPager.AddOnPageChangeListener(this);

            _incomesLock = FindViewById<ImageView>(Resource.Id.incomes_lock);
            _expensesLock = FindViewById<ImageView>(Resource.Id.expenses_lock);

            SetupPaddingForLockIcons();
        }

        protected override void OnResume()
        {
            base.OnResume();

            ViewStates lockIconsVisibility = IoCContainer.Container.Resolve<ILicenseManager>().HasLicense ? ViewStates.Gone : ViewStates.Visible;
            _incomesLock.Visibility = _expensesLock.Visibility = lockIconsVisibility;

            if (!IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
            {
                // Without a license, each resume returns the screen to the first tab, for example
                // when coming back from the premium screen.
                _tabs.GetTabAt(0).Select();
            }
        }

        private void SetupPaddingForLockIcons()
        {
            Paint paint = new Paint();
            paint.SetTypeface(TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf"));
            paint.TextSize = MultipleScreens.DpToPx(15);

            float textWidth = paint.MeasureText(Text.Current.Incomes);
            float textWidth2 = paint.MeasureText(Text.Current.Expenses);

            // The right padding is half the free space in a third of the screen, minus half of 14
            // dp. At 1080 px wide with a 200 px label and 42 px for 14 dp, this gives (360 - 200)
            // / 2 - 21 = 59 px.
            float incomesLockPadding = ((MultipleScreens.ScreenWidth / 3 - textWidth) / 2) - MultipleScreens.DpToPx(14) / 2;
            float expensesLockPadding = ((MultipleScreens.ScreenWidth / 3 - textWidth2) / 2) - MultipleScreens.DpToPx(14) / 2;

            _incomesLock.SetPadding(_incomesLock.PaddingLeft, _incomesLock.PaddingTop, (int)incomesLockPadding, _incomesLock.PaddingBottom);
            _expensesLock.SetPadding(_expensesLock.PaddingLeft, _expensesLock.PaddingTop, (int)expensesLockPadding, _expensesLock.PaddingBottom);
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
            if (!IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
            {
                // Pages 1 and 2 are locked without a license, and page 0 stays free.
                if (position == 1 || position == 2)
                {
                    // The pager switches back without animation first, and the premium screen then
                    // opens with History as its source.
                    _viewPager.SetCurrentItem(0, false);
                    Intent intent = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>().Create(this, PremiumFromScreenEnum.History);
                    StartActivity(intent);
                }
            }
        }

    }
}
