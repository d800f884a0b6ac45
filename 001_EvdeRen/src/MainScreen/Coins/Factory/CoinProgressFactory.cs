/*
 * Chooses the coin progress view by category type: goals get the radial arc view, and every other
 * type gets the matrix-clipped image view, both built on the given context.
 */
using Android.Content;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Logic;
using MainScreen.Coins.Progress;

namespace MainScreen.Coins.Factory
{
    using EvdeRen.Droid;
    using Evderen.Services.CommonLogic.Common;

    public class CoinProgressFactory : ICoinProgressFactory
    {
        public ICoinProgressView 
            Create(
                Context context,
                CategoryType type
                )
        {
            if (type == CategoryType.Goal)
            {
                return new RadialProgressView(context);
            }

            return new MatrixProgressView(context);
        }
    }
}
