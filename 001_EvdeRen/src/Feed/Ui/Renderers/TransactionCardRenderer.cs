/*
 * Renders one transaction row of a history section in the feed. Inflate binds the widgets and
 * SetUpView assigns the fonts. Render runs on each bind: it fetches the content as a
 * TransactionCardModel, then sets texts, separator margins, visibility, background shape, click
 * handling, colors and the repeating-transaction icon, in that order. The card's position flags
 * choose the background shape and decide whether the bottom separator appears. Tapping a card that
 * is not a bank account asks the hosting FeedActivity to open the transaction editor.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Droid;
using EvdeRen.Logic;
using Feed.Model;
using Logic.Feed.Cards;
using Ui.Renderes.Exceptions;
using Resource = EvdeRen.Droid.Resource;

namespace Feed.Ui.Renderers
{
    public class TransactionCardRenderer : Feed.Renderer.Renderer<ICard>
    {
        #region Widgets

        [InjectView(Resource.Id.HistoryCardTransactionUserTitleTextView)]
        TextView source;

        [InjectView(Resource.Id.HistoryCardTransactionCategoryTitleTextView)]
        TextView destination;

        [InjectView(Resource.Id.HistoryCardTransactionAmountTextView)]
        TextView amount;

        [InjectView(Resource.Id.HistoryCardTransactionCommentTextView)]
        TextView comment;

        [InjectView(Resource.Id.HistoryCardTransactionTagsTextView)]
        TextView tagLine;

        [InjectView(Resource.Id.HistoryCardSeparatorFrameLayout)]
        FrameLayout separator;

        private readonly IRecentlyDeletedTransactionController recentlyDeletedTransactionService;

        public TransactionCardRenderer(IntPtr ptr, Android.Runtime.JniHandleOwnership @jni)
        {
            recentlyDeletedTransactionService = IoCContainer.Container.Resolve<IRecentlyDeletedTransactionController>();
        }

        public TransactionCardRenderer()
        {
            recentlyDeletedTransactionService = IoCContainer.Container.Resolve<IRecentlyDeletedTransactionController>();
        }

        #endregion

        #region Overrides

        protected override View Inflate(Android.Views.LayoutInflater layoutInflater, Android.Views.ViewGroup parent)
        {
            View view = layoutInflater.Inflate(Resource.Layout.history_card_transaction, parent, false);
            Cheeseknife.Inject(this, view);

            return view;
        }

        /// <summary>
        /// No listeners are attached here; the click handler is added during Render by
        /// SetupClickListeners.
        /// </summary>
        protected override void HookListeners(View rootView)
        {
        }

        protected override void SetUpView(View rootView)
        {
            source.Typeface = TypeFaces.GetTypeFace(rootView.Context, "Roboto-Regular.ttf");
            destination.Typeface = amount.Typeface = TypeFaces.GetTypeFace(rootView.Context, "Roboto-Medium.ttf");
            tagLine.Typeface = comment.Typeface = TypeFaces.GetTypeFace(rootView.Context, "Roboto-Light.ttf");
        }

        /// <summary>
        /// The card is fetched once and shared by every step. GetCard throws before any widget
        /// changes if the content is not a TransactionCardModel.
        /// </summary>
        public override void Render()
        {
            var card = GetCard();

            SetupText(card);
            SetupMargins(card);
            SetupVisibility(card);
            SetupBackground(card);
            SetupClickListeners(card);
            SetupTextColors(card);
            SetupTransactionTypeDrawable(card);
        }

        #endregion

        /// <summary>
        /// Renderers are reused across cards, so the handler is attached only when the root view
        /// has no click listener yet, which avoids subscribing twice on rebind. Bank-account cards
        /// are marked non-clickable.
        /// </summary>
        private void SetupClickListeners(TransactionCardModel card)
        {
            RootView.Clickable = !card.IsBankAccount;
            if (!RootView.HasOnClickListeners && !card.IsBankAccount)
            {
                RootView.Click += OnTransactionCardClick;
            }
        }

        private void SetupText(TransactionCardModel card)
        {
            source.Text = card.Source;
            destination.Text = card.Destination;
            amount.Text = card.Amount;
            tagLine.Text = card.TagLine;
            comment.Text = card.Note;
        }

        /// <summary>
        /// First chooses between top-rounded and square corners by IsFirstInSection. IsCardItself
        /// then replaces that with the plain history card background, and otherwise
        /// IsLastInHistorySection replaces it with the bottom-rounded one. For example, a card that
        /// is both first and last, but not a card by itself, ends with the bottom-rounded
        /// background.
        /// </summary>
        private void SetupBackground(TransactionCardModel card)
        {
            RootView.SetBackgroundResource(card.IsFirstInSection
                ? Resource.Drawable.history_card_background_top_half_rounded_selector
                : Resource.Drawable.feed_card_background_without_top_bottom_corners_selector);

            if (card.IsCardItself)
            {
                RootView.SetBackgroundResource(Resource.Drawable.history_card_background_selector);
            }
            else if (card.IsLastInHistorySection)
            {
                RootView.SetBackgroundResource(Resource.Drawable.history_card_background_bottom_half_rounded_selector);
            }
        }

        /// <summary>
        /// Closed debts and incomplete transactions use the default text color on every field.
        /// Other cards use grays, with the amount in the model's own color.
        /// </summary>
        private void SetupTextColors(TransactionCardModel card)
        {
            if (card.IsClosedDebt || !card.IsComplete)
            {
                source.SetTextColor(GetColor(Resource.Color.default_text));
                destination.SetTextColor(GetColor(Resource.Color.default_text));
                amount.SetTextColor(GetColor(Resource.Color.default_text));
                tagLine.SetTextColor(GetColor(Resource.Color.default_text));
                comment.SetTextColor(GetColor(Resource.Color.default_text));
            }
            else
            {
                source.SetTextColor(GetColor(Resource.Color.medium_gray));
                destination.SetTextColor(GetColor(Resource.Color.medium_dark_gray));
                amount.SetTextColor(card.AmountColor);
                tagLine.SetTextColor(GetColor(Resource.Color.default_gray));
                comment.SetTextColor(GetColor(Resource.Color.default_gray));
            }
        }

        private void SetupVisibility(TransactionCardModel card)
        {
            // A null or empty tag line or note is set to Gone, so it takes no space.
            tagLine.Visibility = !String.IsNullOrEmpty(card.TagLine) ? ViewStates.Visible : ViewStates.Gone;
            comment.Visibility = !String.IsNullOrEmpty(card.Note) ? ViewStates.Visible : ViewStates.Gone;
            // The separator is hidden on the last row of a history section and on a card that
            // stands by itself.
            separator.Visibility = card.IsLastInHistorySection || card.IsCardItself ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// The separator's left inset is the history margin plus the feed margin, unless this is
        /// the last card in the feed section. With 16 px and 8 px, it starts 24 px from the left
        /// and ends 16 px from the right.
        /// </summary>
        private void SetupMargins(TransactionCardModel card)
        {
            int cardMargin = (int) GetResources().GetDimension(Resource.Dimension.history_card_margin);
            int feedCardMargin = card.IsLastInFeedSection
                ? 0
                : (int) GetResources().GetDimension(Resource.Dimension.feed_card_margin);

            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, MultipleScreens.DpToPx(1));
            layoutParams.SetMargins(cardMargin + feedCardMargin, 0, cardMargin, 0);
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            separator.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// The card is read at click time, so a reused renderer opens the transaction it currently
        /// shows. Nothing happens if the host is not a FeedActivity.
        /// </summary>
        private void OnTransactionCardClick(object sender, EventArgs e)
        {
            var activity = GetActivity() as FeedActivity;
            if (activity != null)
            {
                activity.ShowEditTransactionActivity(GetCard().TransactionUid);
            }
        }

        /// <summary>
        /// Throws RendererContentTypeMismatchException, naming the actual type, when the content is
        /// another card kind.
        /// </summary>
        private TransactionCardModel GetCard()
        {
            var transaction = GetContent() as TransactionCardModel;
            if (transaction == null)
            {
                throw new RendererContentTypeMismatchException(string.Format("HistoryCardTransaction render can't render instances of {0}", GetContent().GetType()));
            }

            return transaction;
        }

        private void SetupTransactionTypeDrawable(TransactionCardModel card)
        {
            // Only repeating transactions get the icon, at the right end of the source text.
            // Passing null clears any icon left from a previous card.
            source.CompoundDrawablePadding = MultipleScreens.DpToPx(14);
            source.SetCompoundDrawablesWithIntrinsicBounds(null, null, card.FromRepeating ? GetRepeatingDrawable() : null, null);
        }

        private Drawable GetRepeatingDrawable()
        {
            // Loaded on every render and scaled to 16 dp square.
            Drawable drawable = GetResources().GetDrawable(Resource.Drawable.repeating);
            return Resize(GetResources(), drawable, MultipleScreens.DpToPx(16), MultipleScreens.DpToPx(16));
        }

        private Drawable Resize(Android.Content.Res.Resources resources, Drawable image, int dstWidth, int dstHeight)
        {
            // Expects a BitmapDrawable; the cast throws for other drawable types. Filtering is
            // off, so scaling samples the nearest pixels.
            var bitmap = Bitmap.CreateScaledBitmap((((BitmapDrawable)image)).Bitmap, dstWidth, dstHeight, false);
            return new BitmapDrawable(resources, bitmap);
        }
    }
}
