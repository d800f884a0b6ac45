/*
 * Second wizard page: lists the inbox grouped by sender through SmsListProvider and passes the
 * tapped sender's address to the host. The last chosen address is kept through arguments and saved
 * state, as on the account page.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid.Sms
{
    public class SmsSettingsWizardBankFragment : SmsSettingsWizardFragment
    {
        private string _bankAddress;

        public static SmsSettingsWizardBankFragment NewInstance(string bankAddress = "")
        {
            var fragment = new SmsSettingsWizardBankFragment { Arguments = new Bundle() };
            fragment.Arguments.PutString("sms_settings_wizard_bank_address", bankAddress);
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (savedInstanceState != null)
            {
                _bankAddress = savedInstanceState.GetString("sms_settings_wizard_bank_address");
            }
            else
            {
                _bankAddress = Arguments.GetString("sms_settings_wizard_bank_address");
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("sms_settings_wizard_bank_address", _bankAddress);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.sms_settings_wizard_bank, container, false);
            
			var list = view.FindViewById<ListView>(Resource.Id.list);

            // The whole inbox is read again each time the view is created.
            var smsGroupList = SmsListProvider.SelectSmsGroups(Activity.ContentResolver);
            
            var adapter = new SmsInboxAdapter(Activity, smsGroupList);
            list.Adapter = adapter;
            // The handler indexes the same list object handed to the adapter. e.Position maps to a
            // group only while the adapter shows items in that list's order.
            list.ItemClick += (sender, e) =>
                {                                        
                    _bankAddress = smsGroupList[e.Position].Address;                    
                    if (StateListener != null)
                    {
						StateListener.OnBankAddressChanged(_bankAddress);
					}                    
                };
            return view;
        }
    }
}
