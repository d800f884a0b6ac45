/*
 * Inflates the edit-mode toolbar layout into this RelativeLayout, sets its title from the current
 * localized text and turns taps on the done image button into the DoneBtnClick event; all three
 * constructors run the same setup.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using System;

namespace EvdeRen.Droid
{
    public class MainScreenEditModeToolBarView : RelativeLayout
    {
        /// <summary>
        /// Starts with an empty handler, so the click lambda can raise it without a null check even
        /// before anyone subscribes.
        /// </summary>
        public event Action DoneBtnClick = () => { };

        public MainScreenEditModeToolBarView(Context context) : base(context)
        {
            Initialize(context);
        }

        public MainScreenEditModeToolBarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public MainScreenEditModeToolBarView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        void Initialize(Context context)
        {
            var view = (context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.ExpenseEditToolBarView, this);
            FindViewById<TextView>(Resource.Id.editToolText).Text = Text.Current.AndroidEditModeTitle;
            FindViewById<ImageButton>(Resource.Id.editDoneBtn).Click += (sender, e) => DoneBtnClick();
        }
    }
}
