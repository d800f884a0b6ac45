/*
 * Adapter behind the SMS sender list. Each row shows a group's address, the body of the first
 * message in its list, and the group's last message date as day and short month.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using EvdeRen.Droid.Sms;

namespace EvdeRen.Droid
{
	public class SmsInboxAdapter : BaseAdapter<SmsGroup>
	{
		private List<SmsGroup> _items;
		private Activity _context;

		public SmsInboxAdapter (Activity context, List<SmsGroup> items)
		{
			// Keeps the caller's list itself rather than a copy.
			_items = items;
			_context = context;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override int Count
		{
			get { return _items.Count; }
		}

		public override SmsGroup this[int index]
		{
			get { return _items [index]; }
		}
	
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var view = convertView;
			if (view == null) 
			{
				view = _context.LayoutInflater.Inflate (Resource.Layout.SmsInboxListItem, parent, false);
			}
			var smsGroup = _items [position];
			var senderAddress = view.FindViewById<TextView> (Resource.Id.senderAddress);
			var smsBody = view.FindViewById<TextView> (Resource.Id.smsBody);
			var date = view.FindViewById<TextView> (Resource.Id.date);

			Typeface typeFace;
			senderAddress.Typeface = smsBody.Typeface = date.Typeface = typeFace = TypeFaces.GetTypeFace (_context, "Roboto-Regular.ttf");

			senderAddress.Text = smsGroup.Address;
			// Each group must hold at least one message, or this index throws.
			smsBody.Text = smsGroup.SmsList [0].Body;
			// LastSmsDate is read as milliseconds since 1 Jan 1970, with no time-zone adjustment.
			// For example, 86400000 gives 2 Jan 1970, shown as "2 Jan" with the current culture's
			// month names.
			var converter = new System.DateTime (1970, 1, 1);
			converter = converter.AddMilliseconds (smsGroup.LastSmsDate);
			date.Text = converter.ToString ("d MMM");

			return view;
		}
	}
}
