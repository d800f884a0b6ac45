/*
 * Looks up the message and date text views of one inflated SMS row once. The adapter keeps the
 * holder in the row's Tag, so recycled rows reuse these lookups.
 */
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;

namespace EvdeRen.Droid.Sms
{
    public class SmsItemViewHolder : Object
    {
        public TextView Message {get;set;}
        public TextView Date { get; set; }

        public SmsItemViewHolder(View itemView)
        {
            Message = itemView.FindViewById<TextView>(Resource.Id.card_number_sms_message);
            Date = itemView.FindViewById<TextView>(Resource.Id.card_number_sms_date);
        }
    }
}
