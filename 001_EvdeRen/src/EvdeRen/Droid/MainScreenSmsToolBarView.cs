/*
 * Inflates the SMS toolbar layout into this RelativeLayout, shows the localized SMS title and
 * forwards taps on the back image button as the BackBtnClick event; each constructor runs the same
 * setup and keeps the context.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using System;

namespace EvdeRen.Droid
{
    public class MainScreenSmsToolBarView : RelativeLayout
    {
        private Context _context;

        /// <summary>
        /// Both events start with empty handlers, so raising them needs no null check when nothing
        /// is subscribed.
        /// </summary>
        public event Action DoneBtnClick = () => {};
        public event Action BackBtnClick = () => {};

        public MainScreenSmsToolBarView(Context context) : base(context)
        {
            Initialize(context);
        }

        public MainScreenSmsToolBarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public MainScreenSmsToolBarView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        void Initialize(Context context)
        {
            _context = context;
            var view = (context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.SmsToolBarView, this);

            FindViewById<TextView>(Resource.Id.toolbar_text).Text = Text.Current.SmsToolBarTitle;
            FindViewById<ImageButton>(Resource.Id.sms_back_btn).Click += (sender, e) => BackBtnClick();
        }
    }
}
