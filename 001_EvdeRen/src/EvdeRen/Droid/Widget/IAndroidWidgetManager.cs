/*
 * Widget manager contract: handle a calculator action, read the current amount string, and finish.
 */
namespace EvdeRen.Droid.Widget
{
    using Android.Content;

    public interface IAndroidWidgetManager
    {
        void HandleCalcBtn(CalcAction calcAction);
        string GetCurrentAmount();
        void HandleDoneBtn(Context context);
    }
}
