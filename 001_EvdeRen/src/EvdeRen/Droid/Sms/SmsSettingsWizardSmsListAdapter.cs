/*
 * Lists SMS messages for the card-number step, one row per message with its body and short date.
 * Each new row's message view gets a CardNumberActionModeCallback, so the user selects the card
 * number inside the text. Done takes the selection and checks it with CardNumberValidator. It
 * raises DoneBtnClicked directly, or after the user confirms a number that fails the check.
 * SetItems swaps the list and redraws.
 */
using System;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using EvdeRen.Droid.Dialogs;
using EvdeRen.Data;
using AndroidX.Fragment.App;

namespace EvdeRen.Droid.Sms
{
    public class SmsSettingsWizardSmsListAdapter : BaseAdapter<SmsContainer>
    {
        private List<SmsContainer> _items;
        private FragmentActivity _context;
        /// <summary>
        /// The empty initial handler lets the event be raised with no subscriber attached.
        /// </summary>
        public event Action<string> DoneBtnClicked = (b) => { };
        
        public SmsSettingsWizardSmsListAdapter(FragmentActivity context, List<SmsContainer> items)
        {
            _context = context;
            _items = items;
        }

        public void SetItems(List<SmsContainer> items)
        {
            _items = items;
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SmsItemViewHolder viewHolder;
            // The callback is attached only when a row is inflated. Recycled rows keep it through
            // the Tag, and its Done handler reads whatever text and selection the row's message
            // view holds at tap time.
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.card_number_cell, parent, false);
                viewHolder = new SmsItemViewHolder(convertView);
                var cnamCallback = new CardNumberActionModeCallback(_context);
                cnamCallback.HelpBtnClicked += () => DialogHelper.ShowOkAlertWithImage(_context, Text.Current.SmsWizardCardNumberHelp, Resource.Drawable.SmsWizardHelp, "", Text.Current.GotItAlert);
                cnamCallback.DoneBtnClicked += () => OnDoneBtnClicked(viewHolder.Message);
                viewHolder.Message.CustomSelectionActionModeCallback = cnamCallback;                                              
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (SmsItemViewHolder)convertView.Tag;
            }

            viewHolder.Message.Text = _items[position].Body;
            var date = DateTimeHelper.JavaDateMillisecondToDateTime(_items[position].Date);
            viewHolder.Date.Text = string.Format(date.ToShortDateString());

            return convertView;
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override SmsContainer this[int index]
        {
            get { return _items[index]; }
        }

        public override long GetItemId(int position)
        {
            // The row id is just its position, so ids change when SetItems replaces the list.
            return position;
        }

        private void OnDoneBtnClicked(TextView msg)
        {            
            // The selected span is cut from the message text. For example, a selection from 10 to
            // 14 takes four characters.
            var cardNumber = msg.Text.Substring(msg.SelectionStart, msg.SelectionEnd- msg.SelectionStart);
            if (CardNumberValidator.IsValid(cardNumber))
            {
                DoneBtnClicked(cardNumber);
            }
            else
            {   
                // A failing selection is not rejected outright: choosing the positive button
                // raises DoneBtnClicked with the same text.
                DialogHelper.ShowAlert(_context, string.Format(Text.Current.SmsWizardWrongCardNumber, cardNumber), Text.Current.AlertTitle, Text.Current.SaveButton, Text.Current.CancelButton, "", 
                    
                    (action) => { if (action == ActionButtonEnum.Positive) DoneBtnClicked(cardNumber); }
                );
            }
        }
    }
}
