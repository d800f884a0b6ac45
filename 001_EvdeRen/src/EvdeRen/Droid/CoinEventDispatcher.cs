/*
 * Tracks which coin listener lies under a moving coin. CoinMoved finds the listener at the coin's
 * position through the current main screen's event listener, and sends out and over events when it
 * changes. CoinDropping asks the tracked listener whether to accept the drop. CoinDropped notifies
 * that listener and clears the tracked target, so the next drag starts from none.
 */
using System.Collections.Generic;
using static EvdeRen.Droid.MainScreenActivity;

namespace EvdeRen.Droid;

public class CoinDroppingArgs
{
    public CategoryItemView source;
}

public class CoinEventArgs
{
    public BaseItemView source;
}

public class CoinEventDispatcher
{
    private List<ICoinEventListener> _listeners = new();
    private ICoinEventListener _currentCoinOver;
    private object _sync = new();

    public CoinEventDispatcher()
    {
    }

    public void CoinMoved(BaseItemView source, float newX, float newY)
    {
        CoinEventArgs args = new();
        args.source = source;

        // Coordinates are truncated to int before the lookup.
        ICoinEventListener next = Current.EventListener.FindCoinEventListenerAt((int)newX, (int)newY);

        if (_currentCoinOver != next)
        {
            if (_currentCoinOver != null)
            {
                _currentCoinOver.OnCoinOut(args);
            }

            if (next != null)
            {
                next.OnCoinOver(args);
            }

            _currentCoinOver = next;
        }
    }

    public bool CoinDropping(BaseItemView source)
    {
        if (_currentCoinOver != null)
        {
            CoinEventArgs args = new();
            args.source = source;

            // The listener's answer is returned as is; with no listener under the coin the result
            // is false.
            return _currentCoinOver.OnCoinDropping(args);
        }

        return false;
    }

    public void CoinDropped(BaseItemView source)
    {
        if (_currentCoinOver != null)
        {
            CoinEventArgs args = new();
            args.source = source;

            _currentCoinOver.OnCoinDropped(args);
            _currentCoinOver = null;
        }
    }
}
