/*
 * A coin for an amount taken from an SMS: a BaseCoinView with an expense coin image behind a
 * centred text view that shows the formatted amount. SetMetaInfo stores the SMS data and refreshes
 * the text. GetSmsMetaInfo and GetSourceCategoryUid read that stored data back, so they need
 * SetMetaInfo first. Touches go to an SmsCoinTouchBehavior.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data.Sms;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
    public class SmsCoinView : BaseCoinView
    {
        private SmsMetaInfo _metaInfo;
        private TextView _amountTextView;

        public SmsCoinView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public SmsCoinView(Context context) : base(context)
        {
            Initialize();
        }

        public SmsCoinView(Context context, IAttributeSet attr) : base(context, attr)
        {
            Initialize();
        }

        public SmsMetaInfo GetSmsMetaInfo() =>
            _metaInfo;

        private void Initialize()
        {
            TouchBehavior = new SmsCoinTouchBehavior(this);

            LayoutParameters = new ViewGroup.LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
            CreateAmountTextView();
            // The coin image is inserted at index 0, so it sits behind the amount text added just
            // before it.
            SetImageCoinResource(CategoryType.Expenses);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return TouchBehavior.OnTouchEvent(e);
        }

        private void CreateAmountTextView()
        {
            _amountTextView = new TextView(Context);
            _amountTextView.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");
            _amountTextView.SetTextSize(Android.Util.ComplexUnitType.Dip, 10);
            _amountTextView.SetTextColor(this.Resources.GetColor(Resource.Color.new_dark_orange));
            _amountTextView.Gravity = GravityFlags.Center;
            _amountTextView.SetBackgroundColor(Android.Graphics.Color.Transparent);

            var layoutParams = new RelativeLayout.LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
            layoutParams.AddRule(LayoutRules.CenterInParent);

            _amountTextView.LayoutParameters = layoutParams;
            AddView(_amountTextView);
        }

        private void UpdateAmount()
        {
            // Amounts whose string form is longer than five characters are rounded to a whole
            // number. For example, 1234.56 is seven characters and becomes 1235, while 123.5 is
            // kept as it is. The length counts the separator and any sign, and Math.Round with its
            // defaults rounds halves to even.
            var amount = _metaInfo.Amount.ToString().Length > 5 ? Math.Round(_metaInfo.Amount) : _metaInfo.Amount;

            // Formatting uses the SMS currency and the currency service, which is resolved from
            // the IoC container on each update.
            _amountTextView.Text = IoCContainer.Container.Resolve<ICurrencyService>()
                                               .FormatMoney(amount, _metaInfo.Currency);
            Console.WriteLine($" SmsCoinView :: UpdateAmount Text = {_amountTextView.Text}");
        }

        public void SetMetaInfo(SmsMetaInfo metaInfo)
        {
            _metaInfo = metaInfo;
            UpdateAmount();
        }

        public string GetSourceCategoryUid()
        {
            return _metaInfo.CategoryUid;
        }
    }
}
