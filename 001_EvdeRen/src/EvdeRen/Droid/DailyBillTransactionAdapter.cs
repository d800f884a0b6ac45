/*
 * List adapter for a day's transaction entries. Each row shows the entry's category name and its
 * signed, formatted amount, coloured by sign. The currency service is resolved once, when the
 * adapter is built.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;

namespace EvdeRen.Droid
{
	public class DailyBillTransactionAdapter : BaseAdapter<DayStatisticsEntry>
	{
		private List<DayStatisticsEntry> _items;
		private ICurrencyService _currencyService;

		public DailyBillTransactionAdapter (IList<DayStatisticsEntry> items)
		{
			// ToList makes a private copy, so the row count stays fixed even if the caller's list
			// later changes.
			_items = items.ToList ();
			_currencyService = IoCContainer.Container.Resolve<ICurrencyService> ();
		}

		public override long GetItemId (int position)
		{
			// Positions serve as item ids, because the entries carry no id of their own here.
			return position;
		}

		public override int Count
		{
			get { return _items.Count; }
		}

		public override DayStatisticsEntry this[int index]
		{
			get { return _items [index]; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is refilled in place. A new row is inflated only when the list offers
			// none to reuse.
			if (convertView == null) {
				convertView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.dailybill_transaction_view, null);
			}
			var categoryNameView = convertView.FindViewById<TextView> (Resource.Id.categoryNameView);
			var amountView = convertView.FindViewById<TextView> (Resource.Id.AmountView);
			categoryNameView.Typeface = amountView.Typeface = TypeFaces.GetTypeFace (convertView.Context, "Roboto-Regular.ttf");
            categoryNameView.Text = _items[position].CategoryName;
		    // Zero is shown green like income. Only a negative amount turns red.
		    if (_items [position].Amount >= 0)
		    { 
				amountView.SetTextColor (parent.Context.Resources.GetColor (Resource.Color.primaryGreen));
			}
			else
			{
				amountView.SetTextColor (parent.Context.Resources.GetColor (Resource.Color.dangerRed2));
			}
			amountView.Text = _currencyService.FormatMoneyWithSign(_items[position].Amount);
			return convertView;
		}
	}
}
