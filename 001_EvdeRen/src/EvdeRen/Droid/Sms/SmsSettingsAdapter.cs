/*
 * A RecyclerView adapter for the SMS settings list. It loads every linking from the linking
 * service once and appends an empty Linking as a final row, drawn with the dummy layout. All other
 * rows are cards showing category, bank and card number. Tapping a card section opens
 * SmsSettingsEditActivity on the host activity with code 5002. The delete button removes the
 * linking from storage and from the list. UpdateItem lets the host replace or insert a linking
 * after its screens return, and the Update event tells the host after each delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Sms;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Sms;

namespace EvdeRen.Droid.Sms
{
    public class SmsSettingsAdapter : RecyclerView.Adapter
    {
        const string Tag = nameof(SmsSettingsAdapter);
        const int CardViewType = 0;
        const int DummyViewType = 1;
        /// <summary>
        /// Stored linkings come first and the empty row last. Insertions must stay ahead of the
        /// last index, as UpdateItem does by inserting at 0.
        /// </summary>
        List<Linking> _items;
        IBankService _bankService;
        ICategoryUiController _categoryController;
        ILinkingService _linkingService;
        private Android.App.Activity _context;

        public SmsSettingsAdapter(Android.App.Activity context)
        {
            _context = context;

            _linkingService = IoCContainer.Container.Resolve<ILinkingService>();

            _bankService = IoCContainer.Container.Resolve<IBankService>();
            _categoryController = IoCContainer.Container.Resolve<ICategoryUiController>();

            _items = _linkingService.SelectAll().ToList();
            // This empty Linking only pads the list, so that the last position gets the dummy view
            // type.
            _items.Add(new Linking());
        }


        public override int GetItemViewType(int position)
        {
            // Only the last index is the dummy. With two linkings, positions 0 and 1 are cards and
            // position 2 is the dummy.
            return position == _items.Count - 1 ? DummyViewType : CardViewType;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Dummy holders fail this cast and are left unbound.
            var smsCardHolder = holder as SmsCardViewHolder;
            if (smsCardHolder != null)
            {
                // Each stored linking's category and bank must resolve, since Name is read
                // straight from the lookup results.
                smsCardHolder.CategoryNameValue.Text = _categoryController.Get(_items[position].CategoryUid).Name;

                smsCardHolder.BankNameValue.Text = _bankService.FindByUid(_items[position].BankUid).Name;
                smsCardHolder.CardNumberValue.Text = _items[position].Number;

                smsCardHolder.CategoryNameHeader.Text = Text.Current.SmsCardEvdeRenAccount;
                smsCardHolder.BankNameHeader.Text = Text.Current.SmsCardSource;
                smsCardHolder.CardNumberHeader.Text = Text.Current.SmsCardCardOrAccountNumber;

                smsCardHolder.DeleteBtn.Text = Text.Current.Delete;

                // RecyclerView reuses holders, so handlers are attached only on a holder's first
                // bind. They read AdapterPosition at click time instead of capturing position,
                // which keeps them pointing at the right row after rows move.
                if (!smsCardHolder.CategoryLayout.HasOnClickListeners)
                {
                    smsCardHolder.CategoryLayout.Click += (sender, e) => OnAccountLayoutClick(smsCardHolder.AdapterPosition);
                }

                if (!smsCardHolder.BankLayout.HasOnClickListeners)
                {
                    smsCardHolder.BankLayout.Click += (sender, e) => OnBankLayoutClick(smsCardHolder.AdapterPosition);
                }

                if (!smsCardHolder.CardLayout.HasOnClickListeners)
                {
                    smsCardHolder.CardLayout.Click += (sender, e) => OnCardLayoutClick(smsCardHolder.AdapterPosition);
                }

                if (!smsCardHolder.DeleteBtn.HasOnClickListeners)
                {
                    smsCardHolder.DeleteBtn.Click += (sender, e) => OnDeleteBtnClick(smsCardHolder.AdapterPosition);
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder;
            if (viewType == CardViewType)
            {
                viewHolder = new SmsCardViewHolder(LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.sms_settings_card, parent, false));
            }
            else
            {
                viewHolder = new DummyLineViewHolder(LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.sms_settings_dummy_line, parent, false));
            }
            return viewHolder;
        }

        public override int ItemCount => _items.Count;

        void OnAccountLayoutClick(int index)
        {
            StartEditIntent(SmsWizardScreen.Category, index);
        }

        void OnBankLayoutClick(int index)
        {
            StartEditIntent(SmsWizardScreen.Bank, index);
        }

        void OnCardLayoutClick(int index)
        {
            StartEditIntent(SmsWizardScreen.Number, index);
        }

        void StartEditIntent(SmsWizardScreen screen, int index)
        {
            // AdapterPosition is -1 while a row is being removed or re-laid out, so clicks in that
            // window are ignored.
            if (index == -1)
            {
                return;
            }

            var intent = new Intent(_context, typeof(SmsSettingsEditActivity));
            intent.PutExtra("sms_settings_wizard_screen", (int)screen);
            // Sends the linking's current values so the edit screen starts from them. The bank
            // goes out as its phone number, because the host turns the returned address back into
            // a bank.
            intent.PutExtra("sms_settings_linking_id", _items[index].Uid);
            intent.PutExtra("sms_settings_wizard_category_uid", _items[index].CategoryUid);
            intent.PutExtra("sms_settings_wizard_card_number", _items[index].Number);

            var bank = _bankService.FindByUid(_items[index].BankUid);
            // If the bank cannot be found, the address extra is left out.
            if (bank != null)
            {
                intent.PutExtra("sms_settings_wizard_bank_address", bank.PhoneNumber);
            }

            // Started on the host activity, so the host's OnActivityResult receives 5002.
            _context.StartActivityForResult(intent, 5002);
        }

        void OnDeleteBtnClick(int index)
        {
            if (index == -1)
            {
                return;
            }

            Trace.Print(Tag, "OnDeleteBtnClick");

            // The linking is deleted from storage before its row is removed. NotifyItemRemoved
            // then animates just that row instead of rebinding the whole list.
            IoCContainer.Container.Resolve<ILinkingService>().Delete(_items[index]);

            _items.RemoveAt(index);
            NotifyItemRemoved(index);
            // Fired after removal, so the host sees the new ItemCount.
            Update();
        }

        public void UpdateItem(string linkingId)
        {
            // Replaces the row whose Uid matches, or inserts the linking at the top when none
            // matches; inserting at 0 keeps the empty row last. NotifyDataSetChanged rebinds every
            // row either way.
            int position = _items.FindIndex(l => l.Uid == linkingId);
            var linking = _linkingService.Find(linkingId);
            if (position != -1)
            {
                _items[position] = linking;
            }
            else
            {
                _items.Insert(0, linking);
            }

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Starts as an empty delegate, so raising it with no subscribers does nothing instead of
        /// throwing.
        /// </summary>
        public event Action Update = () => { };
    }

    public class SmsCardViewHolder : RecyclerView.ViewHolder
    {
        public TextView CategoryNameValue { get; set; }
        public TextView BankNameValue { get; set; }
        public TextView CardNumberValue { get; set; }

        public TextView CategoryNameHeader { get; set; }
        public TextView BankNameHeader { get; set; }
        public TextView CardNumberHeader { get; set; }

        public LinearLayout CategoryLayout { get; set; }
        public LinearLayout BankLayout { get; set; }
        public LinearLayout CardLayout { get; set; }

        public Button DeleteBtn { get; set; }

        public SmsCardViewHolder(View itemView) : base(itemView)
        {
            CategoryNameValue = itemView.FindViewById<TextView>(Resource.Id.categoryName);
            BankNameValue = itemView.FindViewById<TextView>(Resource.Id.smsBankName);
            CardNumberValue = itemView.FindViewById<TextView>(Resource.Id.cardNo);

            CategoryNameHeader = itemView.FindViewById<TextView>(Resource.Id.categoryNameLabel);
            BankNameHeader = itemView.FindViewById<TextView>(Resource.Id.smsBankNameLabel);
            CardNumberHeader = itemView.FindViewById<TextView>(Resource.Id.cardNoLabel);

            CategoryLayout = itemView.FindViewById<LinearLayout>(Resource.Id.categoryLayout);
            BankLayout = itemView.FindViewById<LinearLayout>(Resource.Id.smsBankLayout);
            CardLayout = itemView.FindViewById<LinearLayout>(Resource.Id.cardNoLayout);

            DeleteBtn = itemView.FindViewById<Button>(Resource.Id.deleteBtn);
        }
    }

    public class DummyLineViewHolder : RecyclerView.ViewHolder
    {
        public DummyLineViewHolder(View itemView) : base(itemView) { }
    }
}
