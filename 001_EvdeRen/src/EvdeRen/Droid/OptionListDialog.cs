/*
 * Shows a titled list dialog where the user picks one item, either from a string array or from a
 * currency adapter. The factory stores the title, items, checked position, type and up to three
 * button labels in Arguments, and OnCreate restores them. OnCreateDialog builds the list and the
 * buttons. Tapping an item updates the checked mark. With no positive button the tap also commits
 * the choice; otherwise the positive button commits it. A commit reports the fragment Tag and the
 * chosen position through Callback.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using AndroidX.Fragment.App;
using AndroidX.Core.Content;

namespace EvdeRen.Droid
{
    public class OptionListDialog : DialogFragment
    {
        /// <summary>
        /// The checked position is stored under the key "dialog_checked_array" even though it is a
        /// single int. Empty button labels, the default, hide those buttons.
        /// </summary>
        public static OptionListDialog NewInstance(string title, string[] items, int checkedPosition, DialogTypeEnum dialogType = DialogTypeEnum.SingleChoice, string positiveBtn = "", string negativeBtn = "", string neutralBtn = "")
        {
            var dialog = new OptionListDialog();

            var bundle = new Bundle();
            bundle.PutString("dialog_title", title);
            bundle.PutString("dialog_positive_btn", positiveBtn);
            bundle.PutString("dialog_negative_btn", negativeBtn);
            bundle.PutString("dialog_neutral_btn", neutralBtn);
            bundle.PutStringArray("dialog_items", items);
            bundle.PutInt("dialog_checked_array", checkedPosition);
            bundle.PutInt("dialog_type", (int) dialogType);

            dialog.Arguments = bundle;

            return dialog;
        }

        /// <summary>
        /// Passes the fragment's Tag with the position, so one handler can tell apart several
        /// option dialogs shown under different tags.
        /// </summary>
        public event Action<string, int> Callback = (string tag, int position) => { };

        private string _titleText;

        private string _positiveBtnText;

        private string _negativeBtnText;

        private string _neutralBtnText;

        private string[] _items;

        private int _checkedPosition;

        private DialogTypeEnum _dialogType;

        private ListViewWithMaxHeight _contentListView;

        private TextView _titleTextView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this._titleText = this.Arguments.GetString("dialog_title");
            this._positiveBtnText = this.Arguments.GetString("dialog_positive_btn");
            this._negativeBtnText = this.Arguments.GetString("dialog_negative_btn");
            this._neutralBtnText = this.Arguments.GetString("dialog_neutral_btn");
            this._items = this.Arguments.GetStringArray("dialog_items");
            this._checkedPosition = this.Arguments.GetInt("dialog_checked_array");
            // The enum is stored as its int value and cast back here, so the same enum must be
            // used on both sides.
            this._dialogType = (DialogTypeEnum) this.Arguments.GetInt("dialog_type");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Dialog.SetCanceledOnTouchOutside(true);

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var view = this.Activity.LayoutInflater.Inflate(Resource.Layout.dialog_option_list, null);

            this._titleTextView = view.FindViewById<TextView>(Resource.Id.dialog_title);
            this._titleTextView.Text = this._titleText;

            BaseAdapter adapter;
            // The currency type builds its adapter from the checked position alone, so any item
            // strings passed in are not used for that type.
            if (this._dialogType == DialogTypeEnum.Currency)
                adapter = new DialogListCurrencyAdapter(this.Activity, this._checkedPosition);
            else
                adapter = new DialogListSingleChoiceAdapter(this.Activity, this._items, this._checkedPosition);
            
            this._contentListView = view.FindViewById<ListViewWithMaxHeight>(Resource.Id.dialog_list_view);
            this._contentListView.Adapter = adapter;
            // Caps the list at a dimension resource via ListViewWithMaxHeight so a long list
            // scrolls instead of growing the dialog.
            this._contentListView.MaxHeight = (int) this.Resources.GetDimension(Resource.Dimension.max_dialog_list_height);
            this._contentListView.ItemClick += this.OnListItemClick;

            var neutralButton = view.FindViewById<Button>(Resource.Id.dialog_neutral_btn);
            var negativeButton = view.FindViewById<Button>(Resource.Id.dialog_negative_btn);
            var positiveButton = view.FindViewById<Button>(Resource.Id.dialog_positive_btn);

            neutralButton.Text = this._neutralBtnText.ToUpper();
            negativeButton.Text = this._negativeBtnText.ToUpper();
            positiveButton.Text = this._positiveBtnText.ToUpper();

            neutralButton.Visibility = string.IsNullOrEmpty(this._neutralBtnText) ? ViewStates.Gone : ViewStates.Visible;
            negativeButton.Visibility = string.IsNullOrEmpty(this._negativeBtnText) ? ViewStates.Gone : ViewStates.Visible;
            positiveButton.Visibility = string.IsNullOrEmpty(this._positiveBtnText) ? ViewStates.Gone : ViewStates.Visible;
                
            neutralButton.Click += this.OnNeutralButtonClick;
            negativeButton.Click += this.OnNegativeButtonClick;
            positiveButton.Click += this.OnPositiveButtonClick;
           
            // With no button labels at all, the button bar and its divider are hidden. In that
            // case only a list tap can pick a value.
            var isDefaultDialog = (string.IsNullOrEmpty(this._neutralBtnText) && string.IsNullOrEmpty(this._negativeBtnText) && string.IsNullOrEmpty(this._positiveBtnText));

            var buttonsLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_buttons);
            var buttonLine = view.FindViewById<View>(Resource.Id.line_buttons);

            buttonsLayout.Visibility = isDefaultDialog ? ViewStates.Gone : ViewStates.Visible;
            buttonLine.Visibility = isDefaultDialog ? ViewStates.Gone : ViewStates.Visible;

            if (isDefaultDialog)
            {
                // In the button-less layout, the list gets a bottom margin equal to the inter-item
                // spacing, so the last row does not sit flush with the dialog edge.
                var layoutParams = new LinearLayout.LayoutParams(this._contentListView.LayoutParameters);
                layoutParams.SetMargins(0, 0, 0, (int) this.Resources.GetDimension(Resource.Dimension.list_interitem_spacing));
                this._contentListView.LayoutParameters = layoutParams;
            }

            return new Android.App.AlertDialog.Builder(this.Activity).SetView(view).Create();
        }

        /// <summary>
        /// The adapter must implement ICheckableAdapter and also be one of the two concrete
        /// adapters used in OnCreateDialog. Any type other than SingleChoice is treated as the
        /// currency adapter for the refresh.
        /// </summary>
        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var adapter = (sender as ListViewWithMaxHeight).Adapter as ICheckableAdapter;
            this._checkedPosition = e.Position;
            adapter.SetCheckedPosition(this._checkedPosition);

            if (this._dialogType == DialogTypeEnum.SingleChoice)
                (adapter as DialogListSingleChoiceAdapter).NotifyDataSetChanged();
            else
                (adapter as DialogListCurrencyAdapter).NotifyDataSetChanged();

            // When there is no positive button, a tap commits at once. When there is one, a tap
            // only moves the check mark and the choice waits for the positive button.
            if (string.IsNullOrEmpty(this._positiveBtnText))
            {
                this.Dismiss();
                this.Callback(this.Tag, this._checkedPosition);
            }
        }

        /// <summary>
        /// Neutral and negative both close the dialog without invoking Callback, so the caller
        /// receives no position.
        /// </summary>
        private void OnNeutralButtonClick(object sender, System.EventArgs e)
        {
            this.Dismiss();
        }

        private void OnNegativeButtonClick(object sender, System.EventArgs e)
        {
            this.Dismiss();
        }

        /// <summary>
        /// Commits whatever position was last tapped. If the user never tapped, this is the checked
        /// position passed to NewInstance.
        /// </summary>
        private void OnPositiveButtonClick(object sender, System.EventArgs e)
        {
            this.Dismiss();
            this.Callback(this.Tag, this._checkedPosition);
        }
        
        private void ScrollToCheckedItem()
        {
            this._contentListView.SmoothScrollToPosition(this._checkedPosition);
        }
    }
}
