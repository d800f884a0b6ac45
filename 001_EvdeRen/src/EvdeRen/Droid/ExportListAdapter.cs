/*
 * Adapts a list of AccountForFilter entries into checkable rows for choosing categories. Each
 * entry is wrapped with its own checked flag, which starts equal to the account's Enabled value.
 * GetView draws a row from that state and stores the row's position in its Tag. ToggleItem reads
 * the Tag back to flip one row, ChangeItemsChecked sets all rows at once, and
 * GetSelectedCategories collects the categories of the checked rows.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;

namespace EvdeRen.Droid
{
    public class ExportListAdapter : BaseAdapter<string>
    {
        /// <summary>
        /// Keeps the selection state inside this adapter, apart from the account's own Enabled
        /// flag.
        /// </summary>
        private class CheckedCategory
        {
            public AccountForFilter Account { get; set; }
            public bool Checked { get; set; }
        }

        private List<CheckedCategory> _items;
        private Activity _context;

        public ExportListAdapter(List<AccountForFilter> items, Activity context)
        {
            // Enabled accounts start checked and disabled ones start unchecked.
            _items = items.Select(accountForFilter => new CheckedCategory
                {Checked = accountForFilter.Enabled, Account = accountForFilter}).ToList();
            _context = context;
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override string this[int index]
        {
            // The row label is the Name of the Category held in Account.Account.
            get { return _items[index].Account.Account.Name; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            // A recycled row is reused as it is; every field is set again below, so no state is
            // carried over from its previous position.
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.category_selection_item, null);
            }

	        Color colorWhite = _context.Resources.GetColor(Resource.Color.white);
	        Color colorIcsBlue = _context.Resources.GetColor(Resource.Color.ics_blue);
            TextView textView = (TextView)view.FindViewById(Resource.Id.account_title);
            textView.Text = this[position];
            // Enabled accounts are drawn in white and disabled ones in ics_blue. The checkbox is
            // shown only for enabled accounts.
            textView.SetTextColor(_items[position].Account.Enabled ? colorWhite : colorIcsBlue);

            ((CheckBox)view.FindViewById(Resource.Id.category_is_selected)).Visibility = _items[position].Account.Enabled
	            ? ViewStates.Visible
	            : ViewStates.Gone;
            CheckableLinearLayout layout = (CheckableLinearLayout)view.FindViewById(Resource.Id.accountRow);
            layout.Checked = _items[position].Checked;

            // A disabled row is also made non-interactive, so it cannot be toggled from the UI.
            layout.Enabled = _items[position].Account.Enabled;
            
            // ToggleItem casts this Tag back to an int to find the item.
            view.Tag = position;
            return view;
        }

        public List<Category> GetSelectedCategories()
        {
            return _items.Where(item => item.Checked).Select(category => category.Account.Account).ToList();
        }

        /// <summary>
        /// The view must be a row produced by GetView, with an int Tag, and must implement
        /// ICheckable. Both the model and the view are flipped directly, with no
        /// NotifyDataSetChanged call.
        /// </summary>
        public void ToggleItem(View view)
        {
            int position = (int)view.Tag;
            _items[position].Checked = !_items[position].Checked;
            ((ICheckable)view).Checked = !((ICheckable)view).Checked;
        }

        public void ChangeItemsChecked(bool isChecked)
        {
            // A disabled account always ends unchecked, even when isChecked is true.
            _items.ForEach(item => item.Checked = item.Account.Enabled && isChecked);
            NotifyDataSetChanged();
        }
    }
}
