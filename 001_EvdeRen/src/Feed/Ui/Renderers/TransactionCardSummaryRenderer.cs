/*
 * Renders the summary row of a history section: the period change in its color and, unless hidden,
 * the available balance. Render sets the static texts synchronously and starts an asynchronous
 * balance lookup. The lookup writes its result only if the renderer still holds the same card when
 * it completes.
 */
using System;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Data;
using EvdeRen.Droid;
using Feed.Model;
using Logic.Feed.Cards;
using Ui.Renderes.Exceptions;
using Resource = EvdeRen.Droid.Resource;

namespace Feed.Ui.Renderers
{
    public class TransactionCardSummaryRenderer : Feed.Renderer.Renderer<ICard>
    {
        #region Widgets

        [InjectView(Resource.Id.HistoryCardSummaryAllBalanceAmountTextView)]
        private TextView balanceAmount;

        [InjectView(Resource.Id.HistoryCardSummaryAllBalanceTitleTextView)]
        private TextView balanceTitle;

        [InjectView(Resource.Id.HistoryCardSummaryPeriodAmountTextView)]
        private TextView summaryAmount;

        [InjectView(Resource.Id.HistoryCardSummaryPeriodTitleTextView)]
        private TextView summaryTitle;

        #endregion

        public TransactionCardSummaryRenderer(IntPtr ptr, Android.Runtime.JniHandleOwnership @jni)
        {
        }

        public TransactionCardSummaryRenderer()
        {
        }

        #region Overrides

        protected override View Inflate(Android.Views.LayoutInflater layoutInflater, Android.Views.ViewGroup parent)
        {
            View view = layoutInflater.Inflate(Resource.Layout.history_card_summary, parent, false);
            Cheeseknife.Inject(this, view);

            return view;
        }

        protected override void HookListeners(View rootView)
        {

        }

        protected override void SetUpView(View rootView)
        {
            balanceAmount.Typeface = summaryAmount.Typeface = TypeFaces.GetTypeFace(rootView.Context, "Roboto-Medium.ttf");
            balanceTitle.Typeface = summaryTitle.Typeface = TypeFaces.GetTypeFace(rootView.Context, "Roboto-Light.ttf");
        }

        public override void Render()
        {
            TransactionCardSummaryModel card = GetContent() as TransactionCardSummaryModel;
            if (card == null)
            {
                throw new RendererContentTypeMismatchException(string.Format("HistoryCardSummary render can't render instances of {0}", GetContent().GetType()));
            }

            // Shows a placeholder while the balance loads. When the balance is hidden, both
            // balance texts stay empty and no lookup starts.
            balanceAmount.Text = card.BalanceHidden ? string.Empty : @"...";

            if (!card.BalanceHidden)
            {
                GetFormattedBalanceAsync(balanceAmount, card);
            }

            balanceTitle.Text = card.BalanceHidden ? string.Empty : Text.Current.Available.ToLower();

            summaryAmount.SetTextColor(card.SummaryColor);
            summaryAmount.Text = card.FormattedSummary;
            summaryTitle.Text = Text.Current.Changing.ToLower();
        }

        /// <summary>
        /// Declared async void, so Render does not wait for it and does not observe any exception
        /// from the delegate.
        /// </summary>
        async void GetFormattedBalanceAsync(TextView textView, TransactionCardSummaryModel card)
        {
            // Passes the card's date with its time part removed.
            var formattedBalance = await card.GetFormattedBalanceDelegate(card.Date.Date);
            // Renderers are reused while scrolling. If another card was bound in the meantime, the
            // stale result is dropped so it cannot overwrite that card's balance.
            if (!ReferenceEquals(GetContent(), card))
            {
                return;
            }
            textView.Text = formattedBalance;
        }

        #endregion
    }
}
