/*
 * First wizard page: shows a category picker limited to accounts, preselecting the given uid, and
 * passes a tapped category to the host through StateListener. The uid comes from the arguments on
 * first creation and from saved state after recreation. It is saved again in OnSaveInstanceState.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data.Sms;

namespace EvdeRen.Droid.Sms
{
	public class SmsSettingsWizardAccountFragment : SmsSettingsWizardFragment
	{
		private const int LinesCount = 5;

		private string _categoryUid;
		
		
		/// <summary>
		/// The uid goes into Arguments because the framework recreates fragments with their
		/// arguments but not with constructor values.
		/// </summary>
		public static SmsSettingsWizardAccountFragment NewInstance(string categoryUid = "")
		{
			var fragment = new SmsSettingsWizardAccountFragment { Arguments = new Bundle() };
			fragment.Arguments.PutString("sms_settings_wizard_category_uid", categoryUid);
			return fragment;
		}
		
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			if (savedInstanceState != null)
			{
				_categoryUid = savedInstanceState.GetString("sms_settings_wizard_category_uid");
			}
			else
			{
				_categoryUid = Arguments.GetString("sms_settings_wizard_category_uid");
			}
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			outState.PutString("sms_settings_wizard_category_uid", _categoryUid);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.sms_settings_wizard_account, container, false);
            
			var list = view.FindViewById<SelectCategoryPanelView>(Resource.Id.account_panel);

			list.SetCategory(CategoryType.Account, _categoryUid);
			list.Update(LinesCount);
			list.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // The choice is stored locally before notifying the host, so it is saved even if
            // StateListener is null.
            list.CategorySelected += (categoryUid) =>
                {
                    _categoryUid = categoryUid;
                    // StateListener is null when the host does not implement the interface. The
                    // base class logs that case, and the tap is then only remembered here.
                    if (StateListener != null)
                    {
                        StateListener.OnCategoryUidChanged(categoryUid);
                    }
                };
			
           return view;
		}
	}
}
