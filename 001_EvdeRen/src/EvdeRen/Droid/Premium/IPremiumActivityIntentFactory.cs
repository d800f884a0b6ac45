/*
 * Factory contract that builds an Android Intent from a Context and a PremiumFromScreenEnum value.
 */
namespace EvdeRen.Droid.Premium
{
    using Android.Content;
    using EvdeRen.Premium;

    public interface IPremiumActivityIntentFactory
    {
        Intent Create(Context context, PremiumFromScreenEnum fromScreen);
    }
}
