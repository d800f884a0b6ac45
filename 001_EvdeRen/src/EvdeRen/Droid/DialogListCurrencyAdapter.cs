/*
 * Supplies the rows of a single-choice currency list from the Names dictionary of the resolved
 * IMobileCurrencyRateService. Each key is shown as the acronym and each value as the name. The
 * dictionary is fetched once, in the constructor. Position n means the n-th entry in the
 * dictionary's enumeration order, for keys and values alike. The one row whose position equals
 * _checkedPosition shows its radio button checked.
 */
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content.Res;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
    public class DialogListCurrencyAdapter : BaseAdapter<KeyValuePair<string, string>>, ICheckableAdapter
    {
        private IReadOnlyDictionary<string, string> _items;
        private int _checkedPosition;
        private Activity _context;

        public DialogListCurrencyAdapter(Activity context, int checkedPosition)
        {
            _context = context;
            _items = IoCContainer.Container.Resolve<IMobileCurrencyRateService>().Names;
            _checkedPosition = checkedPosition;
        }

        /// <summary>
        /// Only stores the index. Rows already on screen keep their old radio state until the list
        /// redraws them.
        /// </summary>
        public void SetCheckedPosition(int index)
        {
            _checkedPosition = index;
        }

        public IReadOnlyDictionary<string, string> Items
        {
            get
            {
                return _items;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get
            {
                return _items.Count;
            }
        }

        public override KeyValuePair<string, string> this[int index]
        {
            get
            {
                // ElementAt walks the enumeration on every call, so a lookup costs time
                // proportional to the index. It relies on Keys and Values enumerating in the same
                // order.
                return new KeyValuePair<string, string>(_items.Keys.ElementAt(index), _items.Values.ElementAt(index));
            }
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // A recycled row still holds another position's content, so every field below is
            // overwritten each time.
            if (view == null) // no view to re-use, create new
                view = _context.LayoutInflater.Inflate(Resource.Layout.dialog_list_currency_item, null);

            // An index of -1 or one beyond Count leaves every radio button unchecked.
            view.FindViewById<RadioButton>(Resource.Id.listItemDialerRadioBtn).Checked = (position == _checkedPosition);
            var itemNameText = view.FindViewById<TextView>(Resource.Id.listItemName);
            var itemAcronymnText = view.FindViewById<TextView>(Resource.Id.listItemAcronym);
            itemNameText.Text = _items.Values.ElementAt(position);
            itemAcronymnText.Text = _items.Keys.ElementAt(position);
            return view;
        }
    }
}
