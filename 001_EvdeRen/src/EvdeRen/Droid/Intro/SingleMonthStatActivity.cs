/*
 * Shows one month's category breakdown for a statistic. The name, total and category list arrive
 * as intent extras, the name becomes the toolbar title, and a MonthFragment displays the data.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid.Intro
{
    [Activity(Name = "com.torrovan.evderen.material.SingleMonthStatActivity", Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(PieStatActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.PieStatActivity")]
    public class SingleMonthStatActivity : CustomActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.single_month_stat);

            var name = Intent.GetStringExtra("statistic_month_substat_name");
            // The total travels as a double and defaults to 0 when absent; it is cast to decimal
            // for the fragment.
            var totalAmount = (decimal)Intent.GetDoubleExtra("statistic_month_substat_total_amount", 0);
            // A missing parcelable array is replaced by an empty one, so the conversion gets an
            // empty list instead of null.
            var items = CategoryPeriodStatisticsParcelable.ToCategoryList(Intent.GetParcelableArrayExtra("statistic_month_substat_array_of_parcelables") ?? new Android.OS.IParcelable[0]);

            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = name;

            // On recreation the fragment manager restores the existing fragment, so a new one is
            // added only on first creation.
            if (savedInstanceState == null)
            {
                SupportFragmentManager.BeginTransaction()
                    .Replace(Resource.Id.fragment_container, MonthFragment.NewInstance(items, name, totalAmount))
                    .Commit();
            }
        }
    }
}
