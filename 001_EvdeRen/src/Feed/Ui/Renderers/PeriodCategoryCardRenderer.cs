/*
 * Binds a category card's two amounts, titles and colours to a two-value mini chart with legend
 * circles, and opens the category editor when the card's title row is tapped. Inflate builds the
 * layout and fills the injected view fields, so it has to run before HookListeners or Render touch
 * them. Render first fetches the card model, which throws if the content is of another type, then
 * sets fonts, text and the chart in that order. The currency service is resolved once at
 * construction and only formats the two amounts.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Droid;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Logic.Services;
using Feed.Model;
using Feed.Renderer;
using Feed.Ui.Views;
using Java.Lang;
using Logic.Feed;
using Logic.Feed.Cards;
using AndroidColor = Android.Graphics.Color;
using Exception = System.Exception;

namespace Feed.Ui.Renderers
{
    public class PeriodCategoryCardRenderer : Renderer<ICard>
    {
        [InjectView(Resource.Id.amount_1_tv)]
        private TextView firstAmount;

        [InjectView(Resource.Id.legend_circle_1)]
        private FeedPeriodCircle firstLegendCircle;

        [InjectView(Resource.Id.legend_1_tv)]
        private TextView firstLegendHint;

        [InjectView(Resource.Id.amount_2_tv)]
        private TextView secondAmount;

        [InjectView(Resource.Id.legend_circle_2)]
        private FeedPeriodCircle secondLegendCircle;

        [InjectView(Resource.Id.legend_2_tv)]
        private TextView secondLegendHint;

        [InjectView(Resource.Id.edit_image)]
        private FrameLayout editImage;

        [InjectView(Resource.Id.row_title)]
        private LinearLayout cardLayout;

        [InjectView(Resource.Id.mini_chart_view)]
        private FeedPeriodGraphic periodGraphic;

        [InjectView(Resource.Id.legend_circle_1)]
        private FeedPeriodCircle firstPeriodLegendCircle;

        [InjectView(Resource.Id.legend_circle_2)]
        private FeedPeriodCircle secondPeriodLegendCircle;

        private ICurrencyService currencyService;


        /// <summary>
        /// Constructor the Xamarin runtime uses when wrapping an existing Java peer; it chains to
        /// the parameterless one so the currency service is resolved on both paths.
        /// </summary>
        public PeriodCategoryCardRenderer(IntPtr ptr, JniHandleOwnership jni) : this()
        {
        }

        public PeriodCategoryCardRenderer()
        {
            ResolveDependencies();
        }

        private void ResolveDependencies()
        {
            this.currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            View rootView = layoutInflater.Inflate(Resource.Layout.layout_card_dashboard_period_category, parent, false);
            // Fills every [InjectView] field from rootView; until this runs those fields are null
            // and any setup method would fail on them.
            Cheeseknife.Inject(this, rootView);

            return rootView;
        }

        protected override void HookListeners(View rootView)
        {
            // If this hook runs again for the same view, the guard keeps a second handler from
            // being added, which would otherwise open the editor twice per tap.
            if (!cardLayout.HasOnClickListeners)
            {
                cardLayout.Click += OnCardLayoutClick;
            }
        }

        protected override void SetUpView(View rootView)
        {
        }

        public override void Render()
        {
            // Result is discarded; the call only checks the content type, so a mismatched card
            // throws before any view is changed.
            GetCard();
            this.SetupTypeface();
            this.SetupText();
            this.SetupGraphic();
        }

        private void SetupTypeface()
        {
            // Amounts use the medium weight and legend hints the regular weight; each pair of
            // views shares the same Typeface object.
            this.firstAmount.Typeface = this.secondAmount.Typeface = TypeFaces.GetTypeFace(GetContext(), "Roboto-Medium.ttf");
            this.firstLegendHint.Typeface = this.secondLegendHint.Typeface = TypeFaces.GetTypeFace(GetContext(), "Roboto-Regular.ttf");
        }

        private void SetupText()
        {
            PeriodCategoryCardModel card = GetCard();
            this.firstAmount.Text = this.currencyService.FormatMoney(card.FirstAmount);
            this.firstLegendHint.Text = card.FirstTitle;
            this.secondAmount.Text = this.currencyService.FormatMoney(card.SecondAmount);
            this.secondLegendHint.Text = card.SecondTitle;
        }

        private void SetupColor()
        {
            PeriodCategoryCardModel card = GetCard();
            this.firstLegendCircle.SetColor(card.FirstColor);
            this.secondLegendCircle.SetColor(card.SecondColor);
        }

        private void SetupGraphic()
        {
            PeriodCategoryCardModel card = GetCard();


            // The model colour exposes separate channels; Color.Rgb builds an opaque Android
            // colour from them for the chart.
            var primaryColor = AndroidColor.Rgb(card.FirstColor.Red, card.FirstColor.Green, card.FirstColor.Blue);
            var secondaryColor = AndroidColor.Rgb(
                card.SecondColor.Red,
                card.SecondColor.Green,
                card.SecondColor.Blue);
            // Expense-like category types (Expense, Spent, Bill and SpentDeprecated) switch the
            // chart to its purple style; any other type, such as income, leaves it off.
            var isPurple = card.Category.CategoryType == CategoryType.Expense ||
                           card.Category.CategoryType == CategoryType.Spent ||
                           card.Category.CategoryType == CategoryType.Bill ||
                           card.Category.CategoryType == CategoryType.SpentDeprecated;


            this.periodGraphic.SetValues(
                card.FirstAmount,
                card.SecondAmount,
                primaryColor,
                secondaryColor,
                isPurple);

            this.firstLegendCircle.SetColor(card.FirstColor);
            this.secondLegendCircle.SetColor(card.SecondColor);
            editImage.SetBackgroundResource(Resource.Drawable.edit_icon);
        }

        private void OnCardLayoutClick(object sender, EventArgs e)
        {
            var intent = new Intent(GetContext(), typeof(EditCategoryActivity));
            // Only the category Uid and its type, cast to int, travel to the editor, under these
            // two extra keys.
            intent.PutExtra("EditCategoryExtra_CategoryUid", GetCard().Category.Uid);
            intent.PutExtra("EditCategoryExtra_CategoryType", (int)GetCard().Category.CategoryType);
            GetContext().StartActivity(intent);
        }

        private PeriodCategoryCardModel GetCard()
        {
            // `as` yields null for any other type, which turns a mismatch into the renderer's own
            // exception naming the actual content type instead of an InvalidCastException.
            var card = GetContent() as PeriodCategoryCardModel;

            if (card == null)
            {
                throw new global::Ui.Renderes.Exceptions.RendererContentTypeMismatchException(
                    $"PeriodCategoryCardRenderer can't render instances of {GetContent().GetType()}");
            }

            return card;
        }
    }
}
