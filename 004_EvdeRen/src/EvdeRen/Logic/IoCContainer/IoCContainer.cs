/*
 * Global holder for the container adapter. It is null until something assigns it.
 */
namespace EvdeRen.Logic
{
    public static class IoCContainer
    {
        public static IContainerAdapter Container { get; set; }
    }
}
