/*
 * Full-screen transparent layer that carries a coin image while the user drags a coin. Activate
 * records the coin's item and where the finger sits on the coin, then shows the layer.
 * OnTouchEvent moves the image and reports positions to the activity's coin event dispatcher. On
 * release it asks the dispatcher whether the drop is accepted before dropping. Deactivate hides
 * the layer and returns the coin to its source item.
 */
using static EvdeRen.Droid.MultipleScreens;

namespace EvdeRen.Droid;

public class CoinOverlay : RelativeLayout
{
    private readonly MainScreenActivity _activity;
    private readonly ImageView _coinImage;
    private BaseItemView _sourceItem;
    /// <summary>
    /// Finger offset from the coin's top-left corner, kept so the coin does not jump under the
    /// finger.
    /// </summary>
    private int _offsetX;
    private int _offsetY;

    public bool IsActivated { get; private set; }

    public CoinOverlay(MainScreenActivity activity) : base(activity)
    {
        _activity = activity;
        LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        SetBackgroundColor(Android.Graphics.Color.Transparent);

        _coinImage = new ImageView(activity);
        _coinImage.SetImageResource(Resource.Drawable.coin_common_white);
        _coinImage.LayoutParameters = new RelativeLayout.LayoutParams(CoinDiameter, CoinDiameter);
        AddView(_coinImage);

        Visibility = ViewStates.Gone;
    }

    public void Activate(BaseCoinView coin, MotionEvent e)
    {
        _sourceItem = coin.FindParentItemView();

        int[] location = new int[2];
        coin.GetLocationOnScreen(location);
        // Example: a coin at screen (100, 200) touched at (130, 215) gives offsets 30 and 15.
        _offsetX = (int)e.RawX - location[0];
        _offsetY = (int)e.RawY - location[1];

        IsActivated = true;
        Visibility = ViewStates.Visible;
        MoveCoin(location[0], location[1]);
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        if (!IsActivated)
        {
            return false;
        }

        switch (e.Action)
        {
            case MotionEventActions.Move:
                // With those offsets, a finger at (300, 400) puts the coin's corner at screen
                // (270, 385).
                MoveCoin((int)e.RawX - _offsetX, (int)e.RawY - _offsetY);
                _activity.CoinEventDispatcher.CoinMoved(_sourceItem, e.RawX, e.RawY);
                break;
            case MotionEventActions.Up:
                // Reports the final position first, so the dispatcher judges the drop at the
                // release point.
                _activity.CoinEventDispatcher.CoinMoved(_sourceItem, e.RawX, e.RawY);
                if (_activity.CoinEventDispatcher.CoinDropping(_sourceItem))
                {
                    _activity.CoinEventDispatcher.CoinDropped(_sourceItem);
                }
                Deactivate();
                break;
            case MotionEventActions.Cancel:
                Deactivate();
                break;
        }
        // While active, the overlay consumes every event, including ones the switch does not
        // handle.
        return true;
    }

    private void MoveCoin(int x, int y)
    {
        int[] ownLocation = new int[2];
        GetLocationOnScreen(ownLocation);
        // Screen coordinates become overlay coordinates; for an overlay starting at screen y 80,
        // 385 turns into 305.
        _coinImage.SetX(x - ownLocation[0]);
        _coinImage.SetY(y - ownLocation[1]);
    }

    private void Deactivate()
    {
        IsActivated = false;
        Visibility = ViewStates.Gone;
        // Runs on both release and cancel, whether or not the drop was accepted.
        _sourceItem?.TakeCoinOut(false);
        _sourceItem = null;
    }
}
