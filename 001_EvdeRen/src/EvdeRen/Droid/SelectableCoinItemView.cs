/*
 * Shows one selectable coin with a name label from an inflated layout. Touches inside the coin are
 * passed to it. When the coin reports a touch-up, the view checks the coin and passes the category
 * Uid to OnCoinSelected. Check and Uncheck let outside code set the state without firing the
 * callback.
 */
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using System;
using static EvdeRen.Droid.MultipleScreens;
using static EvdeRen.Droid.TouchHelper;
using static EvdeRen.Droid.ViewExtensions;
using static EvdeRen.Logic.IoCContainer;

namespace EvdeRen.Droid;

public class SelectableCoinItemView : BaseItemView
{
    /// <summary>
    /// Defaults to a no-op, so selecting works with no subscriber.
    /// </summary>
    public Action<string> OnCoinSelected = (c) => { };

    private TextView _categoryName;
    private SelectableCoinView _coinView;

    public SelectableCoinItemView(Context context)
        : base(context)
    {
        Initialize();
    }

    public SelectableCoinItemView(Context context, IAttributeSet attrs)
        : base(context, attrs)
    {
        Initialize();
    }

    public SelectableCoinItemView(Context context, IAttributeSet attrs, int defStyle)
        : base(context, attrs, defStyle)
    {
        Initialize();
    }

    private void Initialize()
    {
        // Takes the standard item width and the parent's full height.
        LayoutParameters = new LinearLayout.LayoutParams(ItemWidth, LayoutParams.MatchParent);
        LayoutInflater inflator = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
        inflator.Inflate(Resource.Layout.SelectableCoinItemLayout, this);

        _coinView = FindViewById<SelectableCoinView>(Resource.Id.PaymentMethodCoinView);
        _categoryName = FindViewById<TextView>(Resource.Id.PaymentMethodName);

        // Connects the coin's touch-up to selection.
        _coinView.OnTouchUp += OnTouchUp;
    }

    public void OnTouchUp()
    {
        _coinView.Check();
        // Reads the Uid from the coin's category, so SetCategory must have been called first.
        OnCoinSelected(_coinView.Category.Uid);
    }

    public void Check()
    {
        _coinView.Check();
    }

    public void Uncheck()
    {
        _coinView.UnCheck();
    }

    public void SetCategory(Category category)
    {
        // The coin is always drawn with ExpenseColor.Color0 here.
        _coinView.SetCategory(category, ExpenseColor.Color0);
        _categoryName.Text = category.Name;
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        Console.WriteLine($" SeelctableCoinItemView :: OnTouchEvent ");
        // Touches inside the coin are consumed; any other touch goes to the base handler, but
        // false is still returned.
        if (OnTouchIfInside(e, _coinView))
        {
            return true;
        }

        base.OnTouchEvent(e);
        return false;
    }
}
