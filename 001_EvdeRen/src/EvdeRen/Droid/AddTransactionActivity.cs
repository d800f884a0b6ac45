/*
 * Lets the user enter an amount that moves from a source category to a destination category and
 * saves it as a transaction. OnCreate resolves services from the IoC container, loads both
 * categories from uids passed as intent extras, and then builds the UI in a fixed order in which
 * later steps use views that earlier steps stored. The date buttons go through CreateTransaction,
 * which either opens a date picker (the answer comes back in OnDateSet), asks about past repeating
 * occurrences, or calls Create directly. Create re-reads the categories, clamps future debt dates
 * and hands everything to the transaction controller. Recurrence settings make a round trip
 * through EditRepeatingActivity under request code 2200 and are kept in RepeatingModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Droid.Classes._Activities.AddTransactionScreen;
using EvdeRen.Droid.Logic.Tags;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Tags;
using EvdeRen.Logic.Transactions.Repeating;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Enums;
using Services.CommonLogic.Common;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    /// <summary>
    /// SingleTop means a launch while this activity is already on top reuses it instead of stacking
    /// a new copy, and the parent activity is the target of up navigation.
    /// </summary>
    [Activity(Name = "com.torrovan.evderen.material.AddTransactionActivity",
        Label = "AddTransactionScreenNew",
        Theme = "@style/GreenThemeAddTrans",
        LaunchMode = LaunchMode.SingleTop,
        ScreenOrientation = ScreenOrientation.Portrait,
        ParentActivity = typeof(MainScreenActivity)
    ), MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class AddTransactionActivity : CustomActivity, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Inflated from a ViewStub only when the source or the destination is a debt category;
        /// until then it stays null, and so do the two debt text views.
        /// </summary>
        private LinearLayout _debtsInfoView;
        protected EvdeRen.Data.Category _sourceCategory;
        protected EvdeRen.Data.Category _destCategory;
        protected TagsScrollView _tagsScrollView;
        protected CalculatorView _calculatorView;
        protected TextView _debtCreditorTextView;
        protected TextView _debtPayDateTextView;
        private TextView _sourceTextView;
        private TextView _destTextView;
        private EditTextDialog _noteDialog;
        private EditTextDialog _debtCreditorDialog;
        private TextView _yesterdayBtn;
        private TextView _todayBtn;
        private ImageButton _doneBtn;
        private ImageButton _otherDayBtn;
        /// <summary>
        /// Both date pickers report to this activity's OnDateSet, so this tag records which one is
        /// open: "dialog_payment_date" stores a deadline, and any other value creates a
        /// transaction.
        /// </summary>
        protected string currentDialog;
        private IRepeatingTransactionService repeatingTransactionService;
        protected EditAmountView _editAmountPanel;
        /// <summary>
        /// Holds whatever the note dialog last saved, which can be null or empty, and is passed
        /// unchanged to the controller.
        /// </summary>
        protected string Note { get; set; }
        protected string DebtCreditorName { get; set; }
        /// <summary>
        /// Stays default(DateTime) unless the user picks a pay date in the debt section.
        /// </summary>
        protected DateTime DebtDeadlineDate { get; set; }
        protected List<EvdeRen.Data.Category> SubcategoriesForCompatibility { get; set; }
        protected EvdeRen.Logic.ITransactionController TransactionController;
        protected EvdeRen.Logic.Tags.ITagControllerNew tagController;
        protected RecurringType RecurringType;
        /// <summary>
        /// Null until EditRepeatingActivity returns Ok. Stopping a recurrence sets Deleted instead
        /// of clearing the reference, so callers check both null and Deleted.
        /// </summary>
        protected EvdeRen.Data.Transactions.RepeatingTransactions.RepeatingTransactionModel RepeatingModel { get; set; }
        protected Evderen.Logic.Transactions.Interfaces.ITransactionAmountValidator _transactionAmountValidator;
        protected IDateTimeService _dateTimeService;
        protected IDebtService _debtService;

        /// <summary>
        /// InitData must run before InitUI because the toolbar, calculator and debt section read
        /// _sourceCategory and _destCategory straight away.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ResolveDependencies();
            InitData();
            InitUI();
        }

        /// <summary>
        /// Refreshes the tag strip each time the screen comes back to the foreground, including
        /// after returning from EditRepeatingActivity.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            Update();
        }

        void ResolveDependencies()
        {
            TransactionController = IoCContainer.Container.Resolve<ITransactionController>();
            tagController = IoCContainer.Container.Resolve<ITagControllerNew>();
            SubcategoriesForCompatibility = new List<EvdeRen.Data.Category>();
            repeatingTransactionService = IoCContainer.Container.Resolve<IRepeatingTransactionService>();
            _transactionAmountValidator = IoCContainer.Container.Resolve<ITransactionAmountValidator>();
            _dateTimeService = IoCContainer.Container.Resolve<IDateTimeService>();
            _debtService = IoCContainer.Container.Resolve<IDebtService>();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Category uids come from the launching intent. Both categories are resolved again in
        /// FinishIfCategoriesDeleted before any save.
        /// </summary>
        protected virtual void InitData()
        {
            string sourceUid = Intent.GetStringExtra("AddTransactionExtra_SourceCategoryUid");
            string destinationUid = Intent.GetStringExtra("AddTransactionExtra_DestinationCategoryUid");

            _sourceCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(sourceUid);
            _destCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(destinationUid);
        }

        /// <summary>
        /// The order matters: CreateToolBar stores _doneBtn, and CreateCalculator subscribes to
        /// _editAmountPanel, which CreateEditSection must already have found.
        /// </summary>
        void InitUI()
        {
            SetLayout();
            CreateToolBar();
            CreateDebtSectionIfNeeded();
            CreateEditSection();
            CreateScrollView();
            CreateCalculator();
            CreateBottomButtons();
            CreateCustomDialogs();
        }

        protected virtual void SetLayout()
        {
            SetContentView(Resource.Layout.layout_add_transaction);
        }

        /// <summary>
        /// Replaces the action bar content with a custom view that holds close and done buttons and
        /// the two category names.
        /// </summary>
        protected virtual void CreateToolBar()
        {
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetContentInsetsRelative(0, 0);
            SetSupportActionBar(toolbar);

#pragma warning disable CS0618
            View v = (this.GetSystemService(LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.actionbar_add_transaction, null);
#pragma warning restore CS0618
            // The custom view fills the width, and its height comes from
            // MultipleScreens.ActionBarHeight.
            Toolbar.LayoutParams layoutParams = new Toolbar.LayoutParams(ViewGroup.LayoutParams.MatchParent, MultipleScreens.ActionBarHeight);

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(v, layoutParams);

            var closeBtn = v.FindViewById<ImageButton>(Resource.Id.actionbar_button_close);
            closeBtn.Click += OnCloseBtnClick;

            _doneBtn = v.FindViewById<ImageButton>(Resource.Id.actionbar_button_ok);
            // The done button saves with the current time, exactly like the Today button.
            _doneBtn.Click += (sender, e) =>
                CreateTransaction(sender, TransactionDate.Now);

            _sourceTextView = v.FindViewById<TextView>(Resource.Id.actionbar_tv_source_fullscreen);
            _destTextView = v.FindViewById<TextView>(Resource.Id.actionbar_tv_dest_fullscreen);

            var typeface = TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf");
            _sourceTextView.Typeface = _destTextView.Typeface = typeface;

            _sourceTextView.Text = _sourceCategory.Name;
            _destTextView.Text = _destCategory.Name;
        }

        /// <summary>
        /// Finishes without calling SetResult, so the caller receives the platform default,
        /// Canceled.
        /// </summary>
        protected virtual void OnCloseBtnClick(object sender, EventArgs e)
        {
            IoCContainer.Container.Resolve<EvdeRen.Logic.IAnalyticsService>().LogEvent(EvdeRen.Logic.AnalyticEventEnum.AddTransactionBackPressed);
            Finish();
        }

        protected virtual void CreateEditSection()
        {
            _editAmountPanel = FindViewById<EditAmountView>(Resource.Id.view_edit_transaction);
            _editAmountPanel.Init(_sourceCategory, _destCategory);
        }

        protected virtual void CreateScrollView()
        {
            _tagsScrollView = FindViewById<TagsScrollView>(Resource.Id.tags_rounded_scroll_view);
        }

        /// <summary>
        /// Numpad, operator and clear events go straight to the edit panel, while note and
        /// recurring buttons are handled here.
        /// </summary>
        void CreateCalculator()
        {
            _calculatorView = FindViewById<CalculatorView>(Resource.Id.view_calculator);
            _calculatorView.NumpadBtnClicked += _editAmountPanel.HandleNumpadBtnClick;
            _calculatorView.CalcBtnClicked += _editAmountPanel.HandleCalcBtnClick;
            _calculatorView.ClearAll += _editAmountPanel.ClearAll;
            _calculatorView.ServiceBtnClicked += HandleServiceBtnClick;

            // The recurring button is enabled only when neither side is a debt, which matches the
            // early return in OnRecurringClick.
            _calculatorView.EnableNoteAndRecurring(true, _sourceCategory.CategoryType != CategoryType.Debt
                   && !(_destCategory.CategoryType == CategoryType.Debt));
        }

        /// <summary>
        /// Each of the three buttons picks a date mode for CreateTransaction; only the other-day
        /// button logs an analytics event.
        /// </summary>
        protected virtual void CreateBottomButtons()
        {
            _yesterdayBtn = FindViewById<TextView>(Resource.Id.add_transaction_screen_tv_btn_yestarday);
            _todayBtn = FindViewById<TextView>(Resource.Id.add_transaction_screen_tv_btn_today);
            _otherDayBtn = FindViewById<ImageButton>(Resource.Id.add_transaction_screen_btn_other);

            var typeface = TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf");
            _yesterdayBtn.Typeface = _todayBtn.Typeface = typeface;

            _yesterdayBtn.Text = Text.Current.Yesterday;
            _todayBtn.Text = Text.Current.Today;

            _yesterdayBtn.Click += (sender, e) =>
                CreateTransaction(sender, TransactionDate.Yesterday);
            _todayBtn.Click += (sender, e) =>
                CreateTransaction(sender, TransactionDate.Now);
            _otherDayBtn.Click += (sender, e) =>
            {
                IoCContainer.Container.Resolve<EvdeRen.Logic.IAnalyticsService>().LogEvent(EvdeRen.Logic.AnalyticEventEnum.AddTransactionBtnClick);
                CreateTransaction(sender, TransactionDate.UserSelected);
            };
        }

        /// <summary>
        /// The indicator turns off for both null and empty text, although an empty string is still
        /// stored in Note.
        /// </summary>
        protected virtual void UpdateTransactionNote(string note)
        {
            Note = note;
            if (!string.IsNullOrEmpty(Note))
            {
                _calculatorView.SetNoteActive(true);
            }
            else
            {
                _calculatorView.SetNoteActive(false);
            }
        }

        /// <summary>
        /// The dialog is built once with the Note value at that moment, so HandleServiceBtnClick
        /// calls SetContent before every Show to show the current note.
        /// </summary>
        void CreateCustomDialogs()
        {
            _noteDialog = EditTextDialog.NewInstance(Text.Current.Note, Text.Current.SaveButton, true, Text.Current.NoteHint, Note);
            _noteDialog.TextSaved += UpdateTransactionNote;
        }

        /// <summary>
        /// Calculator actions other than Note and Recurring are ignored here.
        /// </summary>
        void HandleServiceBtnClick(CalcAction action)
        {
            switch (action)
            {
                case CalcAction.Note:
                    if (_noteDialog != null)
                    {
                        _noteDialog.SetContent(Note);
                        _noteDialog.Show(SupportFragmentManager.BeginTransaction(), "note_dialog");
                        IoCContainer.Container.Resolve<EvdeRen.Logic.IAnalyticsService>().LogEvent(EvdeRen.Logic.AnalyticEventEnum.AddTransactionNoteClick);
                    }
                    break;
                case CalcAction.Recurring:
                    OnRecurringClick();
                    IoCContainer.Container.Resolve<EvdeRen.Logic.IAnalyticsService>().LogEvent(EvdeRen.Logic.AnalyticEventEnum.AddTransactionRepeatClick);
                    break;
            }
        }

        /// <summary>
        /// Debt transfers cannot repeat, so nothing opens for them.
        /// </summary>
        protected virtual void OnRecurringClick()
        {
            if (_sourceCategory.CategoryType == CategoryType.Debt ||
                _destCategory.CategoryType == CategoryType.Debt)
            {
                return;
            }

            Intent intent = new Intent(this, typeof(EditRepeatingActivity));

            // The editor is told the model is "initialized" only while a recurrence is active, but
            // the detail extras below are sent whenever a model exists, even a stopped one.
            bool repeatingTransactionExists = RepeatingModel != null && !RepeatingModel.Deleted;
            intent.PutExtra("repeating_model_initialized", repeatingTransactionExists);

            if (RepeatingModel != null)
            {
                PutTransactionExtra(intent);
                intent.PutExtra("repeating_transaction_id", RepeatingModel.Id);
                intent.PutExtra("repeating_frequency", RepeatingModel.Frequency);
                intent.PutExtra("repeating_period", (int)RepeatingModel.Period);
                intent.PutExtra("repeating_days", RepeatingModel.RepeatingDays.Select(d => (int)d).ToArray());
                // The end date travels as ticks, and UpdateRepeatingModelFromIntent rebuilds it
                // with new DateTime(ticks).
                intent.PutExtra("repeating_due_date", RepeatingModel.RepeatUntil.Ticks);
            }

            // OnActivityResult matches the result by this same request code, 2200.
            StartActivityForResult(intent, 2200);
        }

        /// <summary>
        /// This version always sends false for "repeating_transaction_exists".
        /// </summary>
        protected virtual void PutTransactionExtra(Intent intent)
        {
            intent.PutExtra("repeating_transaction_exists", false);
        }

        /// <summary>
        /// When both sides are debts, the source check wins, so the hint reads "from who".
        /// </summary>
        private void CreateDebtSectionIfNeeded()
        {
            if (_sourceCategory.CategoryType == CategoryType.Debt ||
                _destCategory.CategoryType == CategoryType.Debt)
            {
                InflateDebtsInfoLayout();

                if (_sourceCategory.CategoryType == CategoryType.Debt)
                {
                    _debtCreditorTextView.Hint = Text.Current.FromWho;
                }
                else
                {
                    _debtCreditorTextView.Hint = Text.Current.Whom;
                }

                _debtPayDateTextView.Hint = Text.Current.PayDate;

                // The current name is loaded into the dialog before each showing, because the
                // dialog was built with the value it had at inflation time.
                _debtCreditorTextView.Click += (sender, e) =>
                {
                    if (_debtCreditorDialog != null)
                    {
                        _debtCreditorDialog.SetContent(DebtCreditorName);
                        _debtCreditorDialog.Show(SupportFragmentManager.BeginTransaction(), "dialog_debt_creditor");
                    }
                };

                _debtPayDateTextView.Click += ShowPayDateDatePicker;
            }
        }

        /// <summary>
        /// Sets currentDialog first so OnDateSet stores the deadline instead of creating a
        /// transaction.
        /// </summary>
        protected virtual void ShowPayDateDatePicker(object sender, EventArgs e)
        {
            currentDialog = "dialog_payment_date";
            // Android date pickers count months from zero, so the current month is passed as Month
            // - 1; OnDateSet adds 1 back.
            new DatePickerDialog(this, Resource.Style.CustomDatePickerDialog, this, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day)
                .Show();
        }

        /// <summary>
        /// A ViewStub can be inflated only once, so the null check prevents a second inflation; it
        /// also keeps the text views and the dialog from being rebuilt.
        /// </summary>
        private void InflateDebtsInfoLayout()
        {
            if (_debtsInfoView == null)
            {
                var stub = FindViewById<ViewStub>(Resource.Id.debts_info_stub);
                _debtsInfoView = (LinearLayout)stub.Inflate();

                _debtCreditorTextView = _debtsInfoView.FindViewById<TextView>(Resource.Id.debt_creditor);
                _debtPayDateTextView = _debtsInfoView.FindViewById<TextView>(Resource.Id.debt_date);

                _debtCreditorTextView.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Light.ttf");
                _debtPayDateTextView.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Light.ttf");

                _debtCreditorTextView.Text = "";
                _debtPayDateTextView.Text = "";

                _debtCreditorDialog = EditTextDialog.NewInstance(Text.Current.DebtorName, Text.Current.SaveButton, false, Text.Current.DebtorName, DebtCreditorName);
                _debtCreditorDialog.TextSaved += UpdateDebtorCreditorName;
            }
        }

        /// <summary>
        /// Saves the name from the dialog and shows it in place of the hint.
        /// </summary>
        protected virtual void UpdateDebtorCreditorName(string name)
        {
            DebtCreditorName = name;
            _debtCreditorTextView.Text = DebtCreditorName;
        }

        /// <summary>
        /// Passing false disables the yesterday, today and done buttons, and true re-enables them.
        /// The other-day button is not touched, and the null checks allow calls before the views
        /// exist.
        /// </summary>
        private void DisableButtons(bool enabled)
        {
            if (_yesterdayBtn != null)
                _yesterdayBtn.Enabled = enabled;
            if (_todayBtn != null)
                _todayBtn.Enabled = enabled;
            if (_doneBtn != null)
                _doneBtn.Enabled = enabled;
        }

        /// <summary>
        /// Before reading amounts, CalcAction.Result is sent to the panel so that a pending
        /// expression such as "12+3" is turned into its result first.
        /// </summary>
        private void CreateTransaction(object sender, TransactionDate date)
        {
            // A second tap that comes too soon after the first is dropped here.
            if (ClickHelper.PreventFastDoubleClick(sender))
            {
                return;
            }

            _editAmountPanel.HandleCalcBtnClick(CalcAction.Result);

            // UserSelected only opens a picker, and the save happens later in OnDateSet.
            if (date == TransactionDate.UserSelected)
            {
                currentDialog = "add_transaction_date_picker_dialog";
                new DatePickerDialog(this, Resource.Style.CustomDatePickerDialog, this, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day)
                    .Show();
            }
            else if (date == TransactionDate.Now)
            {
                Create(DateTime.Now);
            }
            else if (RepeatingModel != null && !RepeatingModel.Deleted)
            {
                // Yesterday with an active recurrence first asks, in
                // ShowRepeatingPastTransactionsDialog, whether missed occurrences should be
                // created; Now never asks because it is not in the past.
                ShowRepeatingPastTransactionsDialog(DateTime.Now.AddDays(-1));
            }
            else
            {
                Create(DateTime.Now.AddDays(-1));
            }
        }

        /// <summary>
        /// Creates the transaction for the given date, unless FinishIfCategoriesDeleted has already
        /// closed the screen.
        /// </summary>
        private void Create(DateTime date)
        {
            if (FinishIfCategoriesDeleted() == false)
            {
                return;
            }

            date = UpdateDateForDebtTransactionIfNeeded(date);

            string sourceAmount = _editAmountPanel.SourceAmount;
            string destAmount = _editAmountPanel.DestinationAmount;

            // Buttons are disabled before the controller call so that further taps cannot save a
            // duplicate. They are re-enabled only when the controller returns null; on success the
            // activity finishes.
            DisableButtons(false);

            // ShowAlert is passed in as the callback the controller can use to report an error
            // message.
            Transaction trans =
                TransactionController.Create(_sourceCategory,
                    _destCategory,
                    sourceAmount,
                    destAmount,
                    Note,
                    date,
                    DebtCreditorName,
                    DebtDeadlineDate,
                    GetSelectedTags(),
                    _tagsScrollView.CategoryUid,
                    RepeatingModel,
                    ShowAlert
                );

            if (trans != null)
            {
                UpdateAfterTransactionCreated(trans);
            }
            else
            {
                DisableButtons(true);
            }

            // This check runs whether or not the save succeeded, and the count is read after the
            // Create call.
            if (IoCContainer.Container.Resolve<ITransactionRepository>().GetTransactionsCountForCategory(_destCategory.Uid) == 0 && _destCategory.CategoryType == CategoryType.Outcome)
            {
                IoCContainer.Container.Resolve<EvdeRen.Logic.IAnalyticsService>().LogEvent(EvdeRen.Logic.AnalyticEventEnum.AddTransactionFirstGainTransaction);
            }
        }

        /// <summary>
        /// Combines the picked day with the current time of day. For example, picking 5 March gives
        /// month = 2, which becomes new DateTime(year, 3, 5, hh, mm, ss).
        /// </summary>
        public virtual void OnDateSet(DatePicker dialog, int year, int month, int day)
        {
            DateTime now = DateTime.Now;
            DateTime date = new DateTime(year, month + 1, day, now.Hour, now.Minute, now.Second);

            if (currentDialog == "dialog_payment_date")
            {
                DebtDeadlineDate = date;
                _debtPayDateTextView.Text = DebtDeadlineDate.ToShortDateStringCultured();
            }
            else if (RepeatingModel != null && date < DateTime.Now.Date)
            {
                ShowRepeatingPastTransactionsDialog(date);
            }
            else
            {
                Create(date);
            }
        }

        /// <summary>
        /// Shows how many occurrences the service counts for this date and model. Whichever button
        /// is pressed, Create still runs: the positive button sets RepeatPastTransaction to true
        /// and the other sets it to false.
        /// </summary>
        private void ShowRepeatingPastTransactionsDialog(DateTime dateTime)
        {
            int pastTransactions = repeatingTransactionService.CalculatePastTransactions(dateTime, RepeatingModel);

            DialogHelper.ShowAlert(this,
                String.Format(Text.Current.RepeatingPastWarning, dateTime.ToShortDateStringCultured(), pastTransactions),
                Text.Current.AlertTitle,
                Text.Current.Create,
                Text.Current.CancelButton,
                "",
                action =>
                {
                    RepeatingModel.RepeatPastTransaction = action == ActionButtonEnum.Positive;
                    Create(dateTime);
                },
                string.Empty,
                false,
                false
            );
        }

        /// <summary>
        /// Re-reads both categories by uid, so a deletion made elsewhere since the screen opened is
        /// noticed. The fields are replaced with the fresh objects. A false return means the
        /// activity has already finished with Canceled and the caller must stop.
        /// </summary>
        protected bool FinishIfCategoriesDeleted()
        {
            _sourceCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(_sourceCategory.Uid);
            _destCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(_destCategory.Uid);

            if (_sourceCategory.DeletedWithTransactions || _destCategory.DeletedWithTransactions)
            {
                SetResult(Result.Canceled);
                Finish();
                return false;
            }

            return true;
        }

        /// <summary>
        /// A debt cannot be dated in the future. For example, picking tomorrow for a debt pair
        /// gives _dateTimeService.Now, while other category pairs keep the date as given.
        /// </summary>
        protected DateTime UpdateDateForDebtTransactionIfNeeded(DateTime date)
        {
            if (date > _dateTimeService.Now && _debtService.IsDebt(_sourceCategory.Uid, _destCategory.Uid))
            {
                return _dateTimeService.Now;
            }

            return date;
        }

        /// <summary>
        /// Returns an empty list when there is no tag view; otherwise it returns a deferred
        /// projection of tag ids, which is evaluated when the controller enumerates it.
        /// </summary>
        protected IEnumerable<string> GetSelectedTags()
        {
            if (_tagsScrollView == null)
            {
                return new List<string>();
            }

            return _tagsScrollView.SelectedTags.Select(t => t.Id);
        }

        /// <summary>
        /// The sound plays asynchronously while the screen finishes with Ok; the base
        /// FinishActivityWithData does not use the transaction.
        /// </summary>
        protected virtual void UpdateAfterTransactionCreated(Transaction transaction)
        {
            SoundHelper.PlaySoundAsync(Resource.Raw.coins);
            FinishActivityWithData(transaction);
        }

        protected virtual void FinishActivityWithData(Transaction trans = null)
        {
            SetResult(Result.Ok);
            Finish();
        }

        /// <summary>
        /// Selected tags count only when the source is income or the destination is outcome; in
        /// every other case an empty list is returned.
        /// </summary>
        protected virtual List<TagPresentationModel> GetTags()
        {
            if (_sourceCategory.CategoryType == CategoryType.Income ||
                _destCategory.CategoryType == CategoryType.Outcome)
            {
                return _tagsScrollView.SelectedTags;
            }

            return new List<TagPresentationModel>();
        }

        /// <summary>
        /// Shows an error message with a single OK button.
        /// </summary>
        void ShowAlert(string alert)
        {
            DialogHelper.ShowAlert(this, alert, Text.Current.Error, Text.Current.AlertOK);
        }

        protected virtual void Update()
        {
            SetupTagScrollView();
        }

        /// <summary>
        /// The income source takes priority: an income-to-outcome pair returns the source uid, and
        /// a pair with neither type returns an empty string.
        /// </summary>
        public string TagsCategoryId
        {
            get
            {
                if (_sourceCategory.CategoryType == CategoryType.Income)
                {
                    return _sourceCategory.Uid;
                }

                if (_destCategory.CategoryType == CategoryType.Outcome)
                {
                    return _destCategory.Uid;
                }

                return string.Empty;
            }
        }

        protected virtual void SetupTagScrollView()
        {
            SetupTagScrollVisiblity();

            _tagsScrollView.SetCategory(TagsCategoryId);
        }

        /// <summary>
        /// The debt check runs after the first assignment, so a debt on either side hides the tags
        /// even when the other side is income or outcome.
        /// </summary>
        protected void SetupTagScrollVisiblity()
        {
            _tagsScrollView.Visibility = _destCategory.CategoryType == CategoryType.Outcome || _sourceCategory.CategoryType == CategoryType.Income
                ? ViewStates.Visible
                : ViewStates.Gone;

            if (_sourceCategory.CategoryType == CategoryType.Debt || _destCategory.CategoryType == CategoryType.Debt)
            {
                _tagsScrollView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Ok means the editor saved settings, so the model is built or updated and the indicator
        /// is switched on. A non-Ok result with data turns the indicator off only when the stop
        /// flag is set, and a non-Ok result without data changes nothing.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == 2200)
            {
                if (resultCode == Result.Ok) // saving edited repeating data
                {
                    RepeatingModel = UpdateRepeatingModelFromIntent(data);
                    _calculatorView.SetRecurringActive(true);
                }
                else
                {
                    if (data != null)
                    {
                        bool needDelete = data.GetBooleanExtra("repeating_transaction_stop", false);
                        if (needDelete)
                        {
                            RepeatingModel.Deleted = true;
                        }
                        _calculatorView.SetRecurringActive(!needDelete);
                    }
                }
            }
        }

        /// <summary>
        /// Missing extras fall back to these defaults: frequency 1, period Day, no days, and 0
        /// ticks, which is DateTime.MinValue. An existing model is updated in place, so its Id is
        /// kept, and its Deleted flag is reset from IsRepeatModelDeleted.
        /// </summary>
        private RepeatingTransactionModel UpdateRepeatingModelFromIntent(Intent data)
        {
            int frequency = data.GetIntExtra("repeating_frequency", 1);
            RepeatingPeriod period = (RepeatingPeriod)data.GetIntExtra("repeating_period", (int)RepeatingPeriod.Day);
            int[] repeatingDaysInt = data.GetIntArrayExtra("repeating_days");
            long until = data.GetLongExtra("repeating_due_date", 0);
            DateTime repeatUntil = new DateTime(until);

            var repeatingDays = new DayOfWeek[0];
            if (repeatingDaysInt != null)
            {
                repeatingDays = repeatingDaysInt.Select(d => (DayOfWeek)d).ToArray();
            }

            RepeatingTransactionModel repeatingModel;
            if (RepeatingModel == null)
            {
                repeatingModel = new RepeatingTransactionModel()
                {
                    Frequency = frequency,
                    Period = period,
                    RepeatingDays = repeatingDays,
                    RepeatUntil = repeatUntil
                };
            }
            else
            {
                repeatingModel = RepeatingModel;
                repeatingModel.Frequency = frequency;
                repeatingModel.Period = period;
                repeatingModel.RepeatingDays = repeatingDays;
                repeatingModel.RepeatUntil = repeatUntil;
                repeatingModel.Deleted = IsRepeatModelDeleted();
            }

            return repeatingModel;
        }

        /// <summary>
        /// This version returns false, so saving from the editor makes a stopped recurrence active
        /// again.
        /// </summary>
        protected virtual bool IsRepeatModelDeleted()
        {
            return false;
        }
    }
}
