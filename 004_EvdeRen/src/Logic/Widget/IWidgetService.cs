/*
 * Two-way exchange with a widget: one call sends information to it, the other processes
 * information coming back from it.
 */
namespace Logic.Widget
{
    public interface IWidgetService
    {
        void SendInformationToWidget();

        void ProcessInformationFromWidget();
    }
}
