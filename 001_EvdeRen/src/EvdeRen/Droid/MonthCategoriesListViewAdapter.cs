/*
 * Supplies the rows of a list of category statistics for one period. Each row shows the category
 * name in the category's color, the formatted amount, the percent rounded to a whole number, and
 * an arrow when the category has substatistics. The items are copied into a list once at
 * construction. Rows without substatistics report themselves as disabled, so the list does not
 * deliver clicks for them.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;

namespace EvdeRen.Droid
{
    public class MonthCategoriesListViewAdapter : BaseAdapter<CategoryPeriodStatistics>
    {
        private List<CategoryPeriodStatistics> _items;
        private Activity _context;

        public MonthCategoriesListViewAdapter(Activity context, IEnumerable<CategoryPeriodStatistics> items)
        {
            _context = context;
            // ToList takes a snapshot of the sequence, so later additions or removals in the
            // caller's collection do not reach the adapter.
            _items = items.ToList();
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override CategoryPeriodStatistics this[int index]
        {
            get { return _items[index]; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return _items[position].ToJavaObject();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override bool IsEnabled(int position)
        {
            // Enabled state follows HasSubstatistics, matching the arrow shown in GetView.
            return _items[position].HasSubstatistics;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Recycled row views are reused, and a new row is inflated only when none is supplied.
            if (convertView == null)
            {
                convertView = _context.LayoutInflater.Inflate(Resource.Layout.item_fragment_month_listview, null);
            }
            
            TextView categoryAmount = convertView.FindViewById<TextView> (Resource.Id.item_statistic_category_sum);
            ImageView categoryArrow = convertView.FindViewById<ImageView> (Resource.Id.item_statistic_category_arrow);
            TextView categoryPercent = convertView.FindViewById<TextView> (Resource.Id.item_statistic_category_percent);
            TextView categoryName = convertView.FindViewById<TextView> (Resource.Id.item_statistic_category_title);

            categoryName.Typeface = TypeFaces.GetTypeFace(_context, "Roboto-Medium.ttf");
            categoryPercent.Typeface = categoryAmount.Typeface = TypeFaces.GetTypeFace(_context, "Roboto-Regular.ttf");

            categoryAmount.Text = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoney(_items[position].Amount);
            // P0 multiplies a fraction by 100 and rounds to a whole percent. For example, 0.256 is
            // shown as about 26%, with the exact spacing depending on culture.
            categoryPercent.Text = $"{_items[position].Percent:P0}";
            categoryName.Text = _items[position].Name;

            // Color.Rgb sets full alpha, so the name text is always opaque.
            Color itemColor = Color.Rgb(_items [position].Color.Red, _items [position].Color.Green, _items [position].Color.Blue);
            categoryName.SetTextColor(itemColor);
            
            categoryArrow.Visibility = _items[position].HasSubstatistics ? ViewStates.Visible : ViewStates.Gone;

            return convertView;
        }
    }
}
