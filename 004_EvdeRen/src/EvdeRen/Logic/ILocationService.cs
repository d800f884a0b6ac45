using System;

namespace EvdeRen.Logic
{
    /// <summary>
    ///     Provide information about location of the current device entry point.
    /// </summary>
    public interface ILocationService
    {
        /// <summary>
        ///     Retrieves the current location on schedule in the background.
        /// </summary>
        /// <param name="onCompleted">Is called when the retrieval is completed.</param>
        void GetCurrentLocationAsync(Action<Location> onCompleted = null);

        /// <summary>
        /// Synchronous counterpart of GetCurrentLocationAsync. It returns the location directly
        /// instead of through a callback.
        /// </summary>
        Location GetCurrentLocation();
    }
}
