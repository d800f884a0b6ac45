/*
 * A full-size view placed below History that takes touches and routes them to the current main
 * screen's panels. A Down records the start point. Moves that stay within a small distance of it
 * are ignored. DispatchTouch picks targets by priority: first the coin overlay, then the SMS panel
 * in SMS mode, then the income, account and expense panels by hit test. Each view that gets an
 * event is cached, so later events in the gesture reach it even outside its bounds. Up or Cancel
 * goes to every cached view, and then the cache is cleared.
 */
using Android.Graphics.Drawables;
using Android.Views.Animations;
using Java.Lang;
using System.Collections.Generic;
using static EvdeRen.Droid.MultipleScreens;
using static System.Math;
using String = System.String;

namespace EvdeRen.Droid;

public class TouchOverlay : View
{
    /// <summary>
    /// In dp; it is multiplied by the screen density where used.
    /// </summary>
    private const int PanelOffsetFromDeleteButtonSize = 22; //dp
    /// <summary>
    /// Views that have received an event during the current gesture.
    /// </summary>
    private readonly List<View> _touchCache = new();
    private float minTouchMoveLength;
    private float _downEventX;
    private float _downEventY;

    public TouchOverlay(Context context) : base(context)
    {
        Initialize();
    }

    public TouchOverlay(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Initialize();
    }

    public TouchOverlay(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
        Initialize();
    }

    public void Initialize()
    {
        RelativeLayout.LayoutParams lp = new(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.MatchParent);
        lp.AddRule(LayoutRules.Below, Resource.Id.History);

        LayoutParameters = lp;

        // A 7 dp threshold; at density 3 that is 21 pixels.
        minTouchMoveLength = 7f * ScreenDensityFactor;
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        if (e.Action == MotionEventActions.Down)
        {
            _downEventX = e.RawX;
            _downEventY = e.RawY;
        }

        // Small moves in both directions are dropped and return false, so slight jitter does not
        // reach the panels.
        if (e.Action == MotionEventActions.Move && Abs(e.RawX - _downEventX) < minTouchMoveLength && Abs(e.RawY - _downEventY) < minTouchMoveLength)
        {
            return false;
        }

        DispatchTouch(e);
        return true;
    }

    public void DispatchTouch(MotionEvent e)
    {
        if (e.Action == MotionEventActions.Cancel || e.Action == MotionEventActions.Up)
        {
            foreach (var view in _touchCache)
            {
                view.OnTouchEvent(e);
            }

            _touchCache.Clear();
        }
        else
        {
            // The coin overlay takes priority while active or already engaged, and returning early
            // keeps the panels from seeing the event.
            if (MainScreenActivity.Current.CoinOverlay.IsActivated || _touchCache.Contains(MainScreenActivity.Current.CoinOverlay))
            {
                FireOnTouchAndCacheListener(e, MainScreenActivity.Current.CoinOverlay);
                return;
            }
            else if (MainScreenActivity.Current.SmsModeIsOn)
            {
                // The SMS panel is considered only in SMS mode; a touch outside it falls through
                // to the other panels.
                if (IsTouchInsideInnerLayout(e, MainScreenActivity.Current.SmsDistributionPanel) ||
                    _touchCache.Contains(MainScreenActivity.Current.SmsDistributionPanel))
                {
                    FireOnTouchAndCacheListener(e, MainScreenActivity.Current.SmsDistributionPanel);
                    return;
                }
            }
            if (IsTouchInsideInnerLayout(e, MainScreenActivity.Current.IncomePanel) || _touchCache.Contains(MainScreenActivity.Current.IncomePanel))
            {
                // Income and account exclude each other: once one is cached, the other gets no
                // events for the rest of the gesture.
                if (!_touchCache.Contains(MainScreenActivity.Current.AccountPanel))
                {
                    FireOnTouchAndCacheListener(e, MainScreenActivity.Current.IncomePanel);
                }
            }
            if (IsTouchInsideInnerLayout(e, MainScreenActivity.Current.AccountPanel) || _touchCache.Contains(MainScreenActivity.Current.AccountPanel))
            {
                if (!_touchCache.Contains(MainScreenActivity.Current.IncomePanel))
                {
                    FireOnTouchAndCacheListener(e, MainScreenActivity.Current.AccountPanel);
                }
            }
            if (IsTouchInsideInnerLayout(e, MainScreenActivity.Current.ExpensePanel) || _touchCache.Contains(MainScreenActivity.Current.ExpensePanel))
            {
                // Expense gets events only if neither income nor account is cached. A first touch
                // inside both income and expense caches income, which then blocks expense.
                if (!_touchCache.Contains(MainScreenActivity.Current.IncomePanel) && !_touchCache.Contains(MainScreenActivity.Current.AccountPanel))
                {
                    FireOnTouchAndCacheListener(e, MainScreenActivity.Current.ExpensePanel);
                }
            }
        }
    }

    private bool IsTouchInsideInnerLayout(MotionEvent ev, PanelView view)
    {
        // In edit mode, a strip at the bottom of the income and account panels is excluded. A
        // panel at 200 with height 300 at density 2 accepts only RawY below 456.
        if (MainScreenActivity.Current.EditModeIsOn && (view is IncomePanelView || view is AccountPanelView))
        {
            int[] getCoords = new int[2];
            view.GetLocationOnScreen(getCoords);
            var top = getCoords[1] + view.Height;
            return ev.RawY < top - (PanelOffsetFromDeleteButtonSize * ScreenDensityFactor) && TouchHelper.IsTouchInsideInnerLayout(ev, view);
        }
        else
        {
            return TouchHelper.IsTouchInsideInnerLayout(ev, view);
        }
    }

    /// <summary>
    /// Sends the event and adds the view to the cache once, however many events it receives.
    /// </summary>
    private void FireOnTouchAndCacheListener(MotionEvent e, View v)
    {
        v.OnTouchEvent(e);
        if (!_touchCache.Contains(v))
        {
            _touchCache.Add(v);
        }
    }
}
