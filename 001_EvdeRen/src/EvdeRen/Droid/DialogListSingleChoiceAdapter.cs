/*
 * Supplies the rows of a single-choice dialog list from a string array. Each row is a label with a
 * radio button, and the button is checked only at _checkedPosition. The position doubles as the
 * item id, and SetCheckedPosition lets the caller move the selection.
 */
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content.Res;
using Android;
namespace EvdeRen.Droid
{
    public class DialogListSingleChoiceAdapter : BaseAdapter<string>, ICheckableAdapter
    {
        string[] _items;
        int _checkedPosition;
        bool[] _checkedArray;
        Activity _context;

        public DialogListSingleChoiceAdapter(Activity context, string[] items, int checkedPosition)
        {
            _context = context;
            _items = items;
            _checkedPosition = checkedPosition;
        }

        /// <summary>
        /// Only stores the index. Visible rows show the change only once the list redraws them.
        /// </summary>
        public void SetCheckedPosition(int index)
        {
            _checkedPosition = index;
        }


        public string[] Items
        {
            get
            {
                return _items;
            }
        }
        /// <summary>
        /// The id is simply the index into _items.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get
            {
                return _items.Length;
            }
        }

        public override string this[int index]
        {
            get
            {
                return _items[index];
            }
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // Recycled rows keep their old text and radio state, so both are reset below for every
            // position.
            if (view == null) // no view to re-use, create new
                view = _context.LayoutInflater.Inflate(Resource.Layout.dialog_list_item, null);

            RadioButton r = view.FindViewById<RadioButton>(Resource.Id.listItemDialerRadioBtn);
            var txt = view.FindViewById<TextView>(Resource.Id.listItemName);
            txt.Text = _items[position];
            // For example, with _checkedPosition 2, only row 2 is checked; a negative value checks
            // none.
            r.Checked = position == _checkedPosition;
            return view;
        }


    }
}
