/*
 * Backs the single-choice category list of the expenses page. Items come from the statistics
 * service for month or year mode. A placeholder inserted at position 0 is rendered as the
 * all-expenses row. The checked position decides which row shows its checkbox, and it is reset to
 * 0 whenever the data is reloaded.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using Data.Statistics;

namespace EvdeRen.Droid
{
    public class ExpensesListViewAdapter : BaseAdapter<HistoryStatisticItem>
    {
        private Activity _context;
        /// <summary>
        /// Index of the one row whose checkbox is shown; only one row is checked at a time.
        /// </summary>
        private int _checkedPosition;
        private List<HistoryStatisticItem> _statisticItems;

        public ExpensesListViewAdapter(Activity context, StatisticType type)
        {
            _context = context;
            InitData(type);
        }

        private void InitData(StatisticType type)
        {
            _statisticItems = IoCContainer.Container.Resolve<IOldStatisticsService>().CategoriesToDisplayInHistoryStatistic(type).ToList();
            // Placeholder that makes category rows start at index 1 and makes Count include the
            // all-expenses row.
            _statisticItems.Insert(0, new HistoryStatisticItem(null, null));

            _checkedPosition = 0;
        }

        public void UpdateData(StatisticType type)
        {
            InitData(type);
            NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count => _statisticItems.Count;

        public override HistoryStatisticItem this[int index]
        {
            get
            {
                // Row 0 yields a new item with an empty uid and name instead of the stored null
                // placeholder, so callers can test it with string.IsNullOrEmpty.
                if (index == 0)
                {
                    return new HistoryStatisticItem(string.Empty, string.Empty);
                }
                return _statisticItems[index];
            }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.checkableItem, null);
            }

            var txt = convertView.FindViewById<TextView>(Resource.Id.checkableItemTextView);
            var checkBox = convertView.FindViewById<CheckBox>(Resource.Id.checkableItemCheckbox);

            txt.Typeface = TypeFaces.GetTypeFace(_context, "Roboto-Medium.ttf");

            if (position == 0)
            {
                txt.Text = Text.Current.AllExpenses;
            }
            else
            {
                txt.Text = this[position].Name;
            }

            // Both visibility and checked state are set on every call, because recycled rows keep
            // the values of the row they last showed.
            if (_checkedPosition == position)
            {
                checkBox.Visibility = ViewStates.Visible;
                checkBox.Checked = true;
            }
            else
            {
                checkBox.Visibility = ViewStates.Gone;
                checkBox.Checked = false;
            }

            return convertView;
        }

        public void ToggleLine(int position)
        {
            _checkedPosition = position;
            NotifyDataSetChanged();
        }
    }
}
