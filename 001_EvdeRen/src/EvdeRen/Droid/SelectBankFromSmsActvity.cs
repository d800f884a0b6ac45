/*
 * Lists SMS conversations grouped by sender and returns the chosen sender address to the activity
 * that started this one. Picking a row sets Result.Ok, puts the address under the extra
 * "select_bank_from_sms_number" and closes. Pressing back sets Result.Canceled instead.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using EvdeRen.Data;
using EvdeRen.Droid.Sms;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
	[Activity (
		Name = "com.torrovan.evderen.material.SelectBankFromSmsActvity", 
		Theme = "@style/ThemeLight",
		ScreenOrientation = ScreenOrientation.Portrait,
		LaunchMode = LaunchMode.SingleTop,
		ParentActivity = typeof(EditCategoryActivity))]
	[MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.EditCategoryActivity")]
	public class SelectBankFromSmsActvity : CustomActivity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.selectbankfromsms);
			var toolbar = this.FindViewById<Toolbar> (Resource.Id.toolbar);
			this.SetSupportActionBar (toolbar);
			this.SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			this.SupportActionBar.Title = Text.Current.Settings;
			var listView = this.FindViewById<ListView> (Resource.Id.listView);
			var smsGroupList = SmsListProvider.SelectSmsGroups (this.ContentResolver);
			// The adapter keeps this same list object, so the click position below indexes the row
			// the user saw.
			var adapter = new SmsInboxAdapter (this, smsGroupList);
			listView.Adapter = adapter;
			listView.ItemClick += (sender, e) => 
			{
				var intent = new Intent ();
				intent.PutExtra ("select_bank_from_sms_number", smsGroupList [e.Position].Address);
				this.SetResult (Result.Ok, intent);
				this.Finish ();
			};
		}


		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			this.SetResult (Result.Canceled);
			this.Finish ();
		}
	}
}
