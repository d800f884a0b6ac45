/*
 * Records a repayment against an existing debt transaction whose uid arrives as an intent extra.
 * OnCreate resolves the services, then InitData loads the debt and closes the screen if the debt
 * is deleted or already closed, and only then is the UI built. Picking a category in the panel
 * decides which way the payment flows and pre-fills the amount still owed. The done button
 * validates the input and hands it to the debt service. On success the screen returns Ok with the
 * debt uid and payment date.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Evderen.Logic.Transactions.Interfaces;

namespace EvdeRen.Droid
{
    
    [Activity(Name = "com.torrovan.evderen.material.PayOffDebtTransactionActivity",
        Theme = "@style/GreenThemeAddTrans",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden,
        ParentActivity = typeof(MainScreenActivity),
        LaunchMode = LaunchMode.SingleTop,
        Exported = true)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class PayOffDebtTransactionActivity : CustomActivity
    {
        /// <summary>
        /// Services from the IoC container, resolved in OnCreate before InitData uses them.
        /// </summary>
        private ICategoryUiController _categoryUiController;
        private ITransactionService _transactionService;
        private ICurrencyService _currencyService;
        private IDebtService _debtService;
        /// <summary>
        /// The debt being repaid, loaded from the uid in the launching intent.
        /// </summary>
        private Transaction _debtTransaction;

        /// <summary>
        /// Endpoints of the original debt transaction; their category types decide the payment
        /// direction and the amount calculation.
        /// </summary>
        private Category _debtTransactionDestination;
        private Category _debtTransactionSource;

        /// <summary>
        /// Endpoints of the repayment itself, derived in AssignDebtPaymentSourceAndDestination each
        /// time a category is picked.
        /// </summary>
        private Category _debtPaymentDestination;
        private Category _debtPaymentSource;
        
        /// <summary>
        /// Category chosen in the panel; null until the first selection, which OnDoneBtnClick
        /// checks.
        /// </summary>
        private Category _selectedCategory;

        private SelectCategoryPanelView _selectPanel;
        private CalculatorView _calculatorView;
        private EditAmountView _editAmountPanel;

        /// <summary>
        /// The extra key used here is the same one InitData reads and both result intents return.
        /// </summary>
        public static Intent GetIntent(Context context, string debtTransactionUid)
        {
            Intent intent = new Intent(context, typeof(PayOffDebtTransactionActivity));
            intent.PutExtra("pay_off_debt_transaction_id", debtTransactionUid);

            return intent;
        }

        /// <summary>
        /// Returns false when there is nothing to repay, so OnCreate skips building the UI; a
        /// missing, deleted or closed debt also finishes the activity.
        /// </summary>
        private bool InitData()
        {
            string debtTransacionUid = Intent.GetStringExtra("pay_off_debt_transaction_id");
            if (string.IsNullOrEmpty(debtTransacionUid))
            {
                return false;
            }
            _debtTransaction = _transactionService.Get(debtTransacionUid);
            if (_debtTransaction == null || _debtTransaction.Deleted)
            {
                Finish();
                return false;
            }

            if(_debtService.IsDebtClosed(_debtTransaction.Uid))
            {
                Finish();
                return false;
            }

            _debtTransactionDestination = _categoryUiController.Get(_debtTransaction.DestinationUidVer2);
            _debtTransactionSource = _categoryUiController.Get(_debtTransaction.SourceUid);
            return true;
        }
        /// <summary>
        /// The order matters: InitData needs the resolved services, and InitUi dereferences the
        /// debt's categories, so it runs only after InitData succeeds.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ResolveDependecies();
            if(!InitData())
            {
                return;
            }
            InitUi();
        }

        private void ResolveDependecies()
        {
            _categoryUiController = IoCContainer.Container.Resolve<ICategoryUiController>();
            _transactionService = IoCContainer.Container.Resolve<ITransactionService>();
            _currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
            _debtService = IoCContainer.Container.Resolve<IDebtService>();
        }

        private void InitUi()
        {
            SetContentView(Resource.Layout.pay_off_debt);
            ImageButton closeBtn = FindViewById<ImageButton>(Resource.Id.btn_action_bar_close);
            // Closing reports Canceled but still returns the debt uid so the caller can tell which
            // debt was involved.
            closeBtn.Click += (sender, e) =>
            {
                Intent intent = new Intent();
                intent.PutExtra("pay_off_debt_transaction_id", _debtTransaction.Uid);
                SetResult(Result.Canceled, intent);
                Finish();
            };
            ImageButton doneBtn = FindViewById<ImageButton>(Resource.Id.btn_action_bar_done);
            doneBtn.Click += OnDoneBtnClick;
            FindViewById<TextView>(Resource.Id.pay_debt_title).Text = Text.Current.DebtReturn;
            
            // The edit panel must exist first: the calculator forwards its key presses to it, and
            // the category handler fills it.
            CreateEditSection();
            CreateCalculator();
            CreateSelectCategoryPanel();
        }

        private void CreateEditSection()
        {
            _editAmountPanel = FindViewById<EditAmountView>(Resource.Id.edit_amount);
        }

        /// <summary>
        /// The payment reverses the original transfer. If the debt's destination is a Debt
        /// category, money flows out of that category into the picked one; otherwise it flows from
        /// the picked one back to the original source.
        /// </summary>
        private void AssignDebtPaymentSourceAndDestination()
        {
            if(_debtTransactionDestination.CategoryType == Evderen.Services.CommonLogic.Enums.CategoryType.Debt)
            {
                _debtPaymentSource = _debtTransactionDestination;
                _debtPaymentDestination = _selectedCategory;
            }
            else
            {
                _debtPaymentSource = _selectedCategory;
                _debtPaymentDestination = _debtTransactionSource;
            }
        }

        private void CreateCalculator()
        {
            _calculatorView = FindViewById<CalculatorView>(Resource.Id.Calculator);
            _calculatorView.NumpadBtnClicked += _editAmountPanel.HandleNumpadBtnClick;
            _calculatorView.CalcBtnClicked += _editAmountPanel.HandleCalcBtnClick;
            _calculatorView.EnableNoteAndRecurring(false, false);
        }

        private void CreateSelectCategoryPanel()
        {
            TextView panelTitle = FindViewById<TextView>(Resource.Id.category_panel_title);

            string expenseTitle = Text.Current.TransactionDestExpenseTitle;
            string accountTitle = Text.Current.TransactionDestAccountTitle;
            // The panel title depends on which side the user is choosing: a destination when the
            // debt sits in a Debt category, otherwise a source.
            string transTitle = _debtTransactionDestination.CategoryType == Evderen.Services.CommonLogic.Enums.CategoryType.Expense ? expenseTitle : accountTitle;
            panelTitle.Text = _debtTransactionDestination.CategoryType == Evderen.Services.CommonLogic.Enums.CategoryType.Debt
                                  ? transTitle
                                  : Text.Current.TransactionSourceTitle;
            _selectPanel = FindViewById<SelectCategoryPanelView>(Resource.Id.category);
            _selectPanel.SetupForDebtPayOff();
            _selectPanel.Update(1, true);

            // Each selection looks the category up again, recomputes the payment direction, and
            // reloads the amount panel with the remaining balance.
            _selectPanel.CategorySelected += categoryUid =>
            {
                _selectedCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(categoryUid);
                AssignDebtPaymentSourceAndDestination();
                UpdateAmountPanel();
            };
            // An empty status means there was no item to select, so the user is told to create an
            // account before repaying.
            string status = _selectPanel.SelectFirstItem();
            if (string.IsNullOrEmpty(status))
            {
                DialogHelper.ShowOkAlert(this, Text.Current.CreateAccountToPayDebt, "");				
            }
        }

        /// <summary>
        /// Init must run before SourceAmount is set, so the panel knows which categories, and
        /// therefore currencies, the amount belongs to.
        /// </summary>
        private void UpdateAmountPanel()
        {
            _editAmountPanel.Init(_debtPaymentSource, _debtPaymentDestination);
            _editAmountPanel.SourceAmount = GetDebtAmount();
        }

        /// <summary>
        /// Remaining balance = the original amount on the debt side minus what has already been
        /// paid. For example, if DestinationAmount is 100 and 30 is paid, the result is "70". In
        /// the other direction the remainder is converted from the original source's currency into
        /// the picked category's currency and rounded to 2 decimals, so it needs _selectedCategory
        /// to be set.
        /// </summary>
        private string GetDebtAmount()
        {
            decimal debtPaidAgainstThisDebt = _debtService.GetPaymentAmount(_debtTransaction.Uid);
            decimal debtAmountRemaining;
            if (_debtTransactionDestination.CategoryType == Evderen.Services.CommonLogic.Enums.CategoryType.Debt)
            {
                debtAmountRemaining = _debtTransaction.DestinationAmount - debtPaidAgainstThisDebt;
            }
            else
            {
                debtAmountRemaining = _debtTransaction.SourceAmount - debtPaidAgainstThisDebt;
            }

            if (_debtTransactionDestination.CategoryType == Evderen.Services.CommonLogic.Enums.CategoryType.Debt)
            {
                return debtAmountRemaining.ToString(Text.CurrentNumberFormat);
            }
            else
            {
                return Math.Round(_currencyService.ConvertToAnotherCurrency(debtAmountRemaining, _debtTransactionSource.CurrencyId, _selectedCategory.CurrencyId), 2).ToString(Text.CurrentNumberFormat);
            }
        }

        private void OnDoneBtnClick(object sender, EventArgs e)
        {
            // Ignores a second tap within 500 ms so the same payment is not submitted twice.
            if (ClickHelper.PreventFastDoubleClick(sender, 500))
            {
                return;
            }
            // Applies the calculator's Result action first, so the amounts read below reflect any
            // pending calculation.
            _editAmountPanel.HandleCalcBtnClick(CalcAction.Result);
            if (_selectedCategory == null)
            {
                DialogHelper.ShowOkAlert(this, Text.Current.SelectSourceCategory, "");
                return;
            }

            // Only both amounts being empty is rejected; one filled side is enough to continue.
            if (String.IsNullOrEmpty(_editAmountPanel.SourceAmount) && String.IsNullOrEmpty(_editAmountPanel.DestinationAmount))
            {
                DialogHelper.ShowOkAlert(this, Text.Current.EnterAmount, "");
                return;
            }

            PayDebt();
        }

        private void PayDebt()
        {
            //We refresh category Here as a data consistency check,  if the categories have been deleted now would be the time to
            //Close out this Activity.
            _debtPaymentSource = IoCContainer.Container.Resolve<ICategoryUiController>().Get(_debtPaymentSource.Uid);
            _debtPaymentDestination = IoCContainer.Container.Resolve<ICategoryUiController>().Get(_debtPaymentDestination.Uid);
            // A category deleted together with its transactions while this screen was open cancels
            // the payment.
            if(_debtPaymentSource.DeletedWithTransactions || _debtPaymentDestination.DeletedWithTransactions)
            {
                SetResult(Result.Canceled);
                Finish();
                return;
            }

            string sourceAmount = _editAmountPanel.SourceAmount;
            string destinationAmount = _editAmountPanel.DestinationAmount;
            // ShowAlert is passed so the service can report problems; a null result leaves the
            // screen open for the user to correct the input.
            var payDebtTransaction = _debtService.PayOffDebt(_debtPaymentSource, _debtPaymentDestination, 
                sourceAmount, destinationAmount, _debtTransaction, ShowAlert);
            if (payDebtTransaction == null)
            {
                return;
            }

            Intent intent = new Intent();
            // The payment date is sent as ticks because the intent extra holds a long, not a
            // DateTime.
            intent.PutExtra("pay_off_debt_payment_date", _debtTransaction.DebtPaymentDate.Ticks);
            intent.PutExtra("pay_off_debt_transaction_id", _debtTransaction.Uid);
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
