/*
 * Renders a goal management card with buttons to return the accumulated amount or to close the
 * goal. The constructor resolves analytics and goal services from the container. Inflate binds the
 * three buttons, HookListeners attaches click handlers, and Render sets the font, the text and
 * which close button is shown. Click handlers log analytics events and confirm through dialogs.
 * They then either hand off to the hosting activity's account picker or cancel the goal through
 * the goal service.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using EvdeRen.Droid;
using EvdeRen.Logic;
using Logic.Feed.Cards;
using Feed.Model;
using FeedRenderer.Exceptions;
using Java.Lang;
using RecyclerView = AndroidX.RecyclerView;
using Logic.Categories;
using Feed.Renderer;
using Feed.Ui.Interfaces;
using Cheeseknife = Com.Lilarcor.Cheeseknife.Cheeseknife;
using InjectView = Com.Lilarcor.Cheeseknife.InjectView;
using EvdeRen.Data;
namespace Feed.Ui.Renderers
{
    public class GoalManagementCardRenderer : Renderer<ICard>
    {
        /// <summary>
        /// Regular close button, visible only while IsFullAmountAccumulated is false and labelled
        /// with the accumulated percentage.
        /// </summary>
        [InjectView(Resource.Id.ReturnGoalBtn)] private Button returnBtn;
        [InjectView(Resource.Id.CloseGoalBtn)] private Button closeBtn;
        /// <summary>
        /// Close button visible only when the full amount is accumulated; it shares one click
        /// handler with the regular close button.
        /// </summary>
        [InjectView(Resource.Id.CloseGoalBtnGreen)] private Button closeBtnGreen;

        private IAnalyticsService analyticsService;
        private IGoalService goalService;

        public GoalManagementCardRenderer(IntPtr ptr, JniHandleOwnership jni) : this()
        {

        }

        /// <summary>
        /// Services are resolved here, so the container must be configured before any instance is
        /// built; the IntPtr constructor chains to this one as well.
        /// </summary>
        public GoalManagementCardRenderer(): base()
        {
            ResolveDependecies();
        }

        private void ResolveDependecies()
        {
            this.analyticsService = IoCContainer.Container.Resolve<IAnalyticsService>();
            this.goalService = IoCContainer.Container.Resolve<IGoalService>();
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            View rootView = layoutInflater.Inflate(Resource.Layout.goal_management_card, parent, false);
            Cheeseknife.Inject(this, rootView);
            return rootView;
        }

        protected override void HookListeners(View rootView)
        {
            // A button that already has a listener is skipped, so hooking the same views again
            // does not stack duplicate handlers.
            if (!this.closeBtn.HasOnClickListeners)
            {
                this.closeBtn.Click += this.OnCloseBtnClicked;
            }

            if (!this.closeBtnGreen.HasOnClickListeners)
            {
                this.closeBtnGreen.Click += this.OnCloseBtnClicked;
            }

            if (!this.returnBtn.HasOnClickListeners)
            {
                this.returnBtn.Click += this.OnReturnBtnClicked;
            }
        }

        protected override void SetUpView(View rootView)
        {
        }

        public override void Render()
        {
            this.SetupTypeface();
            this.SetupText();
            this.SetupVisibility();
        }

        private void SetupTypeface()
        {
            Typeface roboto = TypeFaces.GetTypeFace(GetContext(), "Roboto-Medium.ttf");
            this.closeBtn.Typeface = this.closeBtnGreen.Typeface = this.returnBtn.Typeface = roboto;
        }

        private void SetupText()
        {
            Text text = Text.Current;

            GoalManagementCardModel card = this.GetCard();

            this.returnBtn.Text = text.ReturnAccumulation;
            // The label joins the Accumulated text and the card's AmountPercent with a space.
            this.closeBtn.Text = string.Format("{0} {1}", text.Accumulated, card.AmountPercent);
            this.closeBtnGreen.Text = text.Finish;
        }

        private void SetupVisibility()
        {
            GoalManagementCardModel card = this.GetCard();

            // Exactly one of the two close buttons is visible: the green one when the full amount
            // is accumulated, the regular one otherwise.
            this.closeBtn.Visibility = card.IsFullAmountAccumulated ? ViewStates.Gone : ViewStates.Visible;
            this.closeBtnGreen.Visibility = card.IsFullAmountAccumulated ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnCloseBtnClicked(object sender, EventArgs e)
        {
            this.analyticsService.LogEvent(AnalyticEventEnum.TapCloseGoalButton);

            GoalManagementCardModel card = this.GetCard();

            // A goal with the full amount goes straight to the account picker. Otherwise the user
            // must first confirm closing, and a second analytics event is logged before that
            // dialog is shown.
            if (card.IsFullAmountAccumulated)
            {
                this.ShowAccountPicker();
            }
            else
            {
                this.analyticsService.LogEvent(AnalyticEventEnum.ViewSureWantToCancelGoal);

                // Amount and LimitAmount fill the message template, and any doubled period
                // produced by the formatting is collapsed to one.
                string text = string.Format(EvdeRen.Data.Text.Current.SureWantToCloseGoal,
                    card.Amount, card.LimitAmount).Replace("..", ".");

                DialogHelper.ShowAlert(
                    this.GetContext() as AppCompatActivity,
                    text,
                    EvdeRen.Data.Text.Current.AlertTitle,
                    EvdeRen.Data.Text.Current.Yes,
                    EvdeRen.Data.Text.Current.CancelButton,
                    string.Empty,
                    this.OnSureWantToCloseDialogClosed);
            }
        }

        private void OnSureWantToCloseDialogClosed(ActionButtonEnum action)
        {
            // Only the positive button proceeds to the account picker; any other action does
            // nothing.
            if (action == ActionButtonEnum.PositiveButton)
            {
               this.ShowAccountPicker();
            }
        }

        private void OnReturnBtnClicked(object sender, EventArgs e)
        {
            this.analyticsService.LogEvent(AnalyticEventEnum.TapReturnGoalButton);

            Text text = EvdeRen.Data.Text.Current;

            // The message names the goal's category, looked up by GoalUid through the category
            // service at click time.
            DialogHelper.ShowAlert(
               this.GetContext() as AppCompatActivity,
               string.Format(text.SureWantToReturnAccumulated, IoCContainer.Container.Resolve<EvdeRen.Logic.Categories.ICategoryService>().Get(this.GetCard().GoalUid).Name),
               string.Empty,
               text.Yes,
               text.AlertCancel,
               string.Empty,
               this.ReturnAccumulation);
        }

        private void ReturnAccumulation(ActionButtonEnum action)
        {
            if (action == ActionButtonEnum.PositiveButton)
            {
                // The goal is cancelled through the service first, and only then is the hosting
                // activity notified.
                this.goalService.CancelGoal(this.GetCard().GoalUid);
                // The context is cast with as, so a host that does not implement
                // IGoalManagementActivity causes a NullReferenceException on the next line.
                IGoalManagementActivity goalManagementActivity = this.GetContext() as IGoalManagementActivity;
                goalManagementActivity.OnGoalCancel();
            }
        }

        private void ShowAccountPicker()
        {
            GoalManagementCardModel card = this.GetCard();
            IGoalManagementActivity goalManagementActivity = this.GetContext() as IGoalManagementActivity;
            // Hands the goal id together with the current and limit amounts to the hosting
            // activity.
            goalManagementActivity.ShowAccountPicker(card.GoalUid, card.Amount, card.LimitAmount);

        }

        private GoalManagementCardModel GetCard()
        {
            // Every card access goes through here; content of any other type throws
            // RendererContentTypeMismatchException naming the actual runtime type.
            GoalManagementCardModel card = GetContent() as GoalManagementCardModel;
            if (card == null)
            {
                throw new global::Ui.Renderes.Exceptions.RendererContentTypeMismatchException(string.Format("GoalManagementCardModel render can't render instances of {0}", GetContent().GetType()));
            }

            return card;
        }
    }
}
