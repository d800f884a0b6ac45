/*
 * An image view that shows the dollar coin drawable when created.
 */
namespace EvdeRen.Droid
{
    public class CoinAnimationView : ImageView
    {
        public CoinAnimationView(Context context) : base(context)
        {
            SetImageResource(Resource.Drawable.dollar_coin);
        }
    }
}
