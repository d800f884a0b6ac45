/*
 * Standalone screen that shows one daily bill, for yesterday, in a single fragment holder instead
 * of the pager.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.Widget;
using EvdeRen.Data;

namespace EvdeRen.Droid
{
	[Activity (Name = "com.torrovan.evderen.material.DailyBillSingleActivity",
		Theme = "@style/ThemeLight",
		LaunchMode = LaunchMode.SingleTop,
		ParentActivity = typeof(MainScreenActivity),
		ScreenOrientation = ScreenOrientation.Portrait
		)]
	[MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
	public class DailyBillSingleActivity : CustomActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView (Resource.Layout.dailybillsingle);

			var toolbar = this.FindViewById<Toolbar> (Resource.Id.toolbar);
			this.SetSupportActionBar (toolbar);
			this.SupportActionBar.Title = Text.Current.SpendingsForDay;
			this.SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			// Means yesterday by the device clock. The fragment keeps only the date part, so at
			// 14:30 on the 10th the bill shown is for the 9th.
			var fragment = DailyBillFragment.NewInstancse (DateTime.Now.AddDays (-1));
			this.SupportFragmentManager
				.BeginTransaction ()
				.Add (Resource.Id.dailyBillFragmentHolder, fragment)
				.Commit ();
		}
	}
}
