/*
 * Supplies the text-selection action bar for an SMS message view. It swaps the standard menu for a
 * done item and a help item, strips select-all, cut and copy, and forwards taps on the two items
 * to whoever subscribed to its events.
 */
using Android.Content;
using Android.Views;
using EvdeRen.Droid.Dialogs;
using EvdeRen.Data;
using System;

namespace EvdeRen.Droid.Sms
{
    public class CardNumberActionModeCallback : Java.Lang.Object, ActionMode.ICallback
    {
        /// <summary>
        /// Both events start with an empty handler, so raising them never throws when nobody has
        /// subscribed.
        /// </summary>
        public event Action DoneBtnClicked = () => { };
        public event Action HelpBtnClicked = () => { };
        private Context _context;

        public CardNumberActionModeCallback(Context context)
        {
            _context = context;
        }

        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_done_action:
                    DoneBtnClicked();
                    break;
                case Resource.Id.menu_help_action:
                    HelpBtnClicked();
                    break;                
            }
            // True reports the click as handled for every item, including ids that match neither
            // case.
            return true;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            // Clearing first leaves the card_number menu's items as the only ones shown.
            menu.Clear();
            mode.MenuInflater.Inflate(Resource.Menu.card_number, menu);
            mode.Title = "";
            menu.FindItem(Resource.Id.menu_done_action).SetTitle(Text.Current.DoneButton);
            menu.FindItem(Resource.Id.menu_help_action).SetTitle(Text.Current.Help);            
            return true;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
            Console.WriteLine("************* CardNumberActionModeCallback :: OnDestroyActionMode ");
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            // These are removed on every prepare pass, so the selection cannot be copied or cut
            // out of the message.
            menu.RemoveItem(Android.Resource.Id.SelectAll);
            menu.RemoveItem(Android.Resource.Id.Cut);
            menu.RemoveItem(Android.Resource.Id.Copy);
            return true;
        }
    }
}
