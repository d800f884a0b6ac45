/*
 * Lets the user pick the card number for the SMS wizard, either from a list of SMS sent by the
 * bank address or by typing it into a dialog. The bank address and card number come from the
 * arguments on first creation and from saved state after recreation. A number chosen in the list
 * arrives through the adapter's DoneBtnClicked event. A typed number is checked with
 * CardNumberValidator, and a failing one needs confirmation in an alert. Every accepted number
 * ends in SaveNumber, which reports it to the hosting activity and then keeps it locally.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using System;
using System.Text;

namespace EvdeRen.Droid.Sms
{
    public class SmsSettingsWizardNumberFragment : SmsSettingsWizardFragment
    {
        /// <summary>
        /// Address whose messages fill the list; set at creation and replaced by Refresh.
        /// </summary>
        private string _bankAddress;
        /// <summary>
        /// Last number reported to the activity; it prefills the manual dialog and survives
        /// recreation through saved state.
        /// </summary>
        private string _cardNumber;
        private ListView _listView;
        private SmsSettingsWizardSmsListAdapter _adapter;

        /// <summary>
        /// Stores both values under the same keys that OnCreate and OnSaveInstanceState read and
        /// write; the card number defaults to an empty string.
        /// </summary>
        public static SmsSettingsWizardNumberFragment NewInstance(string bankAddress, string cardNumber = "")
        {
            var args = new Bundle();

            args.PutString("sms_settings_wizard_bank_address", bankAddress);
            args.PutString("sms_settings_wizard_card_number", cardNumber);

            var frag = new SmsSettingsWizardNumberFragment { Arguments = args };

            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Saved state takes priority, so a number saved after creation is not reset to the
            // argument value when the fragment is recreated.
            if (savedInstanceState != null)
            {
                _bankAddress = savedInstanceState.GetString("sms_settings_wizard_bank_address");
                _cardNumber = savedInstanceState.GetString("sms_settings_wizard_card_number");
            }
            else
            {
                _bankAddress = Arguments.GetString("sms_settings_wizard_bank_address");
                _cardNumber = Arguments.GetString("sms_settings_wizard_card_number");
            }

            // Without this, OnCreateOptionsMenu is not called and the manual-input item never
            // appears.
            HasOptionsMenu = true;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutString("sms_settings_wizard_bank_address", _bankAddress);
            outState.PutString("sms_settings_wizard_card_number", _cardNumber);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.sms_settings_wizard_number, container, false);

            _listView = view.FindViewById<ListView>(Resource.Id.lsvMessage);

            var sms = SmsListProvider.SelectSmsForAddress(Activity.ContentResolver, _bankAddress);

            _adapter = new SmsSettingsWizardSmsListAdapter(Activity, sms);
            // A number picked from the list goes straight to SaveNumber, with no validation.
            _adapter.DoneBtnClicked += OnDoneBtnClicked;
            _listView.Adapter = _adapter;

            return view;
        }

        private void OnDoneBtnClicked(string cardNumber)
        {
            SaveNumber(cardNumber);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Removes any items already in the menu, so only this fragment's menu is shown.
            menu.Clear();
            inflater.Inflate(Resource.Menu.sms_wizard_number_menu, menu);

            menu.FindItem(Resource.Id.sms_wizard_number_menu_manual_input).SetTitle(Text.Current.SmsMenuActionManual);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.sms_wizard_number_menu_manual_input)
            {
                ShowEnterCardNumberDialog();

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Lets the host switch bank address without recreating the fragment; it relies on
        /// OnCreateView having already set _adapter.
        /// </summary>
        public void Refresh(string bankAddres)
        {
            _bankAddress = bankAddres;

            var sms = SmsListProvider.SelectSmsForAddress(Activity.ContentResolver, _bankAddress);

            _adapter.SetItems(sms);
        }

        private void ShowEnterCardNumberDialog()
        {
            var editDialog = EditTextDialog.NewInstance(
                     Text.Current.CardNumberTitle,
                     Text.Current.SaveButton,
                     false,
                     Text.Current.SmsManualCardNumberHint,
                     _cardNumber,
                     InputTypes.ClassText);

            // A valid number is saved at once; any other text goes to ShowDialogOnSaveNumber,
            // where it can still be saved after confirmation.
            editDialog.TextSaved += cardNumber =>
            {
                var validationResult = CardNumberValidator.IsValid(cardNumber);

                if (validationResult)
                    SaveNumber(cardNumber);
                else
                    ShowDialogOnSaveNumber(cardNumber);
            };

            editDialog.Show(Activity.SupportFragmentManager, string.Empty);
        }

        private void ShowDialogOnSaveNumber(string cardNumber)
        {
            // Null or empty input only gets an OK alert and is never saved.
            if (string.IsNullOrEmpty(cardNumber))
            {
                DialogHelper.ShowOkAlert(Activity,
                    $"{Text.Current.NoBankSelected} {Text.Current.CardNumberTitle.ToLower()}",
                    "");

                return;
            }

            DialogHelper.ShowAlert(Activity,
                string.Format(Text.Current.SmsWizardWrongCardNumberEnter, cardNumber),
                Text.Current.AlertTitle,
                Text.Current.SaveButton,
                Text.Current.CancelButton,
                string.Empty,
                action =>
                {
                    // Only the Ok button saves; any other action leaves the stored number
                    // unchanged.
                    if (action == ActionButtonEnum.Ok)
                        SaveNumber(cardNumber);
                }, string.Empty, false, true);
        }

        private void SaveNumber(string cardNumber)
        {
            // The host activity must implement ISmsWizardStateListener; if it does not, an error
            // alert is shown and _cardNumber stays as it was.
            var listener = Activity as ISmsWizardStateListener;

            if (listener == null)
            {
                DialogHelper.ShowOkAlert(Activity, Text.Current.Error, "");

                return;
            }

            listener.OnCardNumberChanged(cardNumber);

            // Set after the listener has been notified, so the next manual dialog starts with the
            // last accepted number.
            _cardNumber = cardNumber;
        }
    }
}
