/*
 * Turns a stored SMS record into a transaction between two categories, as an Android activity that
 * overrides hooks of EditTransactionActivity. InitData loads the SMS record and both categories
 * from intent extras. UpdateTransactionInfo then fills the amount panel by converting the SMS
 * amount into each category's currency, rounded to two decimals. OnAmountChanged writes edits back
 * into the record's Amount in the SMS currency, which UpdateTransactionInfo reads on any later
 * call. The pay date button and OnDoneBtnClick create the transaction, while back and close return
 * a cancelled result.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using EvdeRen.Data.Sms;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Sms;
using System;
using System.Threading;
using Android.Views;
using EvdeRen.Logic.Categories;
using Android.Net;
using EvdeRen.Data;
using Android.Runtime;

namespace EvdeRen.Droid;

[Activity(Theme = "@style/GreenThemeAddTrans", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
    ScreenOrientation = ScreenOrientation.Portrait, Name = "com.torrovan.evderen.material.AddSmsTransactionActivity",
    ParentActivity = typeof(MainScreenActivity), LaunchMode = LaunchMode.SingleTop)]
[MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
public class AddSmsTransactionActivity : EditTransactionActivity
{
    /// <summary>
    /// Loaded in InitData; its Amount feeds the amount panel and is overwritten by OnAmountChanged.
    /// </summary>
    private SmsMetaInfo _smsMetaInfo;
    private string _sourceCurrency;
    private string _destinationCurrency;
    /// <summary>
    /// True only when the SMS record's category is the destination category; applied to the source
    /// button in UpdateTransactionInfo.
    /// </summary>
    private bool _sourceBtnClickable;
    private ICurrencyService _currencyService;
    /// <summary>
    /// Limits the cross-currency toast to one showing per activity instance.
    /// </summary>
    private bool _crossCurrencyWarningShowed;

    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);
        // Used only by OnAmountChanged; UpdateTransactionInfo resolves the service again for each
        // conversion.
        _currencyService = IoCContainer.Container.Resolve<ICurrencyService>();

        _calculatorView.EnableNoteAndRecurring(true);
    }

    protected override void SetLayout()
    {
        SetContentView(Resource.Layout.add_transaction);
    }

    protected override void InitData()
    {
        var id = Intent.GetStringExtra(Consts.Extras.AddTransactionExtra_SmsInfoUid);
        _smsMetaInfo = IoCContainer.Container.Resolve<ISmsService>().GetByUid(id);

        _sourceCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(
            Intent.GetStringExtra(Consts.Extras.AddTransactionExtra_SourceCategoryUid));
        _destCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(
            Intent.GetStringExtra(Consts.Extras.AddTransactionExtra_DestinationCategoryUid));

        // Example: if the SMS category uid equals the destination uid, the source button stays
        // clickable so a source can be picked.
        _sourceBtnClickable = _smsMetaInfo.CategoryUid == _destCategory.Uid;
        TransactionFromSms = true;
    }

    protected override void UpdateTransactionInfo()
    {
        _editAmountPanel.Init(_sourceCategory, _destCategory);

        _destinationCurrency = _destCategory.CurrencyId;
        // Zero means no amount is known: both fields are cleared, and the method returns before
        // the buttons, tags and warning are set.
        if (_smsMetaInfo.Amount == decimal.Zero)
        {
            _editAmountPanel.DestinationAmount = string.Empty;
            _editAmountPanel.SourceAmount = string.Empty;

            return;
        }

        // Math.Round on a decimal rounds half to even, so a converted 12.345 becomes 12.34 and
        // 12.355 becomes 12.36.
        var destAmount = Math.Round(IoCContainer.Container.Resolve<ICurrencyService>().ConvertToAnotherCurrency(_smsMetaInfo.Amount, _smsMetaInfo.Currency, _destinationCurrency), 2);
        _editAmountPanel.DestinationAmount = destAmount.ToString();
        DestBtn.Text = _destCategory.Name;
        SourceBtn.Clickable = _sourceBtnClickable;
        DestBtn.Clickable = false;

        // When the SMS category is both source and destination, the real source is unknown, so a
        // placeholder is shown and _sourceCurrency stays unset.
        if (IsEqualSmsCategoryTargetCategory())
        {
            TransactionFromSms = true;
            SourceBtn.Text = "  ???  ";
        }
        else
        {
            SourceBtn.Text = _sourceCategory.Name;
            _sourceCurrency = _sourceCategory.CurrencyId;
            var sourceAmount = Math.Round(IoCContainer.Container.Resolve<ICurrencyService>().ConvertToAnotherCurrency(_smsMetaInfo.Amount, _smsMetaInfo.Currency, _sourceCurrency), 2);
            _editAmountPanel.SourceAmount = sourceAmount.ToString(Text.CurrentCultureInfo);
        }

        UpdateTagScrollView();

        ShowCrossCurrencyWarning(_smsMetaInfo.Amount.ToString(), _smsMetaInfo.Currency, destAmount.ToString(), _destinationCurrency);
    }

    private bool IsEqualSmsCategoryTargetCategory()
    {
        // True only when all three uids are equal.
        return _smsMetaInfo.CategoryUid == _sourceCategory.Uid && _smsMetaInfo.CategoryUid == _destCategory.Uid;
    }

    protected override void SetupTagScrollView()
    {
        SetupTagScrollVisiblity();
        _tagsScrollView.SetCategory(TagsCategoryId);
    }

    protected override void OnDoneBtnClick(Object sender, EventArgs e)
    {
        // A second click within 500 of the last one is dropped.
        if (ClickHelper.PreventFastDoubleClick(sender, 500))
        {
            return;
        }

        // Evaluates pending calculator input so the panel amounts read below are final.
        _editAmountPanel.HandleCalcBtnClick(CalcAction.Result);

        var notificationManager = (NotificationManager)GetSystemService(NotificationService);
        // Runs before validation, so even a refused attempt clears the notifications.
        notificationManager.CancelAll();

        // In the placeholder case source and destination are the same category, so saving is
        // refused until another source is chosen.
        if (_sourceCategory.Uid == _destCategory.Uid)
        {
            DialogHelper.ShowOkAlert(this, Text.Current.SelectSourceCategory);
            return;
        }

        if (!FinishIfCategoriesDeleted())
        {
            return;
        }

        // Validation errors go to the callback as an OK alert; a null result ends the handler
        // without logging.
        var transaction = IoCContainer.Container.Resolve<ITransactionController>()
            .Create(_sourceCategory, _destCategory,
                _editAmountPanel.SourceAmount, _editAmountPanel.DestinationAmount,
                Note, _smsMetaInfo.Date, DebtCreditorName, DebtDeadlineDate,
                GetSelectedTags(), _tagsScrollView.CategoryUid, RepeatingModel,
                error => DialogHelper.ShowOkAlert(this, error));

        if (transaction == null)
        {
            return;
        }

        IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.CreateTransaction_SMS);
        UpdateAfterTransactionCreated(transaction);
    }

    protected override void CreateBottomButtons()
    {
        var payDate = FindViewById<TextView>(Resource.Id.paydate_btn);
        // The button shows the SMS date and saves, like the done action.
        payDate!.Text = _smsMetaInfo.Date.ToShortDateStringCultured();
        payDate.Click += OnDoneBtnClick;
    }

    private void ShowCrossCurrencyWarning(string smsAmount, string smsCurrency, string destAmount, string destCurrency)
    {
        if (!_crossCurrencyWarningShowed && smsCurrency != destCurrency)
        {
            var toast = Toast.MakeText(this, string.Format(
                Text.Current.SmsCrossCurrencyWarning, smsAmount, smsCurrency, destAmount, destCurrency), ToastLength.Long);

            // Example: the toast sits below the action bar at action bar height plus 3 dp
            // converted to pixels.
            var statusBarHeight = MultipleScreens.ActionBarHeight;
            var marginTop = MultipleScreens.DpToPx(3);
            var yOffset = statusBarHeight + marginTop;

            toast.SetGravity(GravityFlags.CenterHorizontal | GravityFlags.Top, 0, yOffset);
            toast.Show();
            _crossCurrencyWarningShowed = true;

            var timer = new Timer(toastTime =>
            {
            }, null, 2500, int.MaxValue);
        }
    }

    protected override void ShowPayDateDatePicker(Object sender, EventArgs e)
    {
        currentDialog = "dialog_payment_date";
        // DatePickerDialog takes a zero-based month, hence the minus one; the picker opens on
        // today.
        var dialog = new DatePickerDialog(this, Resource.Style.DialogTheme, this, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day);
        dialog.Show();
    }

    protected override void OnCloseBtnClick(Object sender, EventArgs e)
    {
        OnBackPressed();
    }

    public override void OnBackPressed()
    {
        var intent = new Intent();
        // Callers see Canceled with an empty intent, whether via back or the close button.
        SetResult(Result.Canceled, intent);
        Finish();
    }

    protected override void OnAmountChanged()
    {
        decimal decimalAmount = 0.1m;

        // With both fields empty, zero is stored, which UpdateTransactionInfo treats as having no
        // amount.
        if (string.IsNullOrEmpty(_editAmountPanel.SourceAmount) && string.IsNullOrEmpty(_editAmountPanel.DestinationAmount))
        {
            _smsMetaInfo.Amount = decimal.Zero;
            return;
        }

        // Item2 of the validator result is taken as the amount, then converted from the source
        // category's currency back into the SMS currency.
        var tuple = _transactionAmountValidator.CheckTransaction(_editAmountPanel.SourceAmount, _editAmountPanel.DestinationAmount);
        decimalAmount = tuple.Item2;

        var amount = _currencyService.ConvertToAnotherCurrency(decimalAmount, _sourceCategory.CurrencyId,
            _smsMetaInfo.Currency);
        // Kept to two decimals, matching the rounding used when the panel is filled.
        _smsMetaInfo.Amount = Math.Round(amount, 2);
    }
}
