/*
 * Lets a screen hand out the view holding its premium purchase buttons.
 */
using Android.Views;

namespace EvdeRen.Droid
{
    public interface IPremiumButtonsProvider
    {
        View GetPremiumButtons();
    }
}
