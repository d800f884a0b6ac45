/*
 * Declares callback and behavior contracts for Android views, adapters and activities, with no
 * logic of their own. Listeners are notified in pairs, such as drag over and out or coin over and
 * out. A coin listener also reports its screen position and size.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using EvdeRen.Data;
using EvdeRen.Logic.ColumnStats;
using Evderen.Services.CommonLogic.Enums;
using Data.Statistics;

namespace EvdeRen.Droid;

public interface ICategoryDragEventListener
{
    void OnDragOver(CategoryDragEventArgs e);
    void OnDragOut(CategoryDragEventArgs e);
    CategoryType GetItemType();

    bool IsCategory { get; }
    Category Category { get; }
}

public interface IChartFragment
{
    void UpdateChart();
    void UpdateStatistics(ExpensesStatistics expensesStatistics, ExpensesStatistics incomeStatistics);

    void SwitchStatisticType(StatisticType type);
}

public interface ICheckableAdapter
{
    void SetCheckedPosition(int position);
}

public interface ICoinEventListener
{
    void OnCoinOver(CoinEventArgs e);
    void OnCoinOut(CoinEventArgs e);
    bool OnCoinDropping(CoinEventArgs e);
    void OnCoinDropped(CoinEventArgs e);

    /// <summary>
    /// These members match Android View members, so a View subclass can meet them, together with
    /// Width and Height, with what it inherits.
    /// </summary>
    void GetLocationOnScreen(int[] location);

    int Width { get; }
    int Height { get; }
}

public interface ICoinTouchBehavior
{
    bool OnTouchEvent(MotionEvent e);

    void OpenWhenCoinOver();

    /// <summary>
    /// These defaults apply when a call is made through the interface, whatever default an
    /// implementation declares.
    /// </summary>
    void CloseWhenCoinOut(int ms = 100);

    void TakeCoinOut(bool isCoinOut, int ms = 100);
}

public interface IExpenseColorCache
{
    /// <summary>
    /// This takes a batch of category ids, while GetValue looks up a single id.
    /// </summary>
    void PrepareCache(IEnumerable<string> categoryUIds);
    ExpenseColor GetValue(string categoryUId);
    int Count();
}

public interface IMailSender
{
    void Send(string subject, string message, string attachment, string toEmail, Activity activity);
}

public interface IOnInsetsCallback
{
    void OnInsetsChanged(Rect insets);
}

public interface ISmsWizardStateListener
{
    void OnCategoryUidChanged(string categoryUid);
    void OnBankAddressChanged(string bankAddress);
    void OnCardNumberChanged(string cardNumber);
}

public interface ITagTouchHelperViewHolder
{
    void OnItemSelected();

    void OnItemClear();
}

public interface IWebClientCallback
{
    void OnLoadingFinished();
    void OnLoadingStarted();
}
