/*
 * Builds the intent that opens the premium pitch screen. It always targets PremiumPitchActivityNew
 * and carries the entry point as an extra.
 */
using Android.Content;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Premium;

namespace EvdeRen.Droid.Premium
{
    public class PremiumActivityIntentFactory : IPremiumActivityIntentFactory
    {
        private readonly IAbTestingService abService;

        public PremiumActivityIntentFactory(IAbTestingService abService)
        {
            this.abService = abService;
        }

        public Intent Create(Context context, PremiumFromScreenEnum fromScreen)
        {
            var activityType = typeof(PremiumPitchActivityNew);
         
            var activityIntent = new Intent(context, activityType);
            // Stored as an int under "from_screen"; PremiumPitchActivity reads it back with
            // GetIntExtra, which defaults to 0.
            activityIntent.PutExtra("from_screen", (int)fromScreen);

            return activityIntent;
        }
    }
}
