/*
 * Fetches location details asynchronously from a remote web service, deserializes the JSON reply
 * into a Location, caches it and passes it to a callback; GetCurrentLocation returns that cached
 * value.
 */
using System;
using EvdeRen.Data.Common;
using EvdeRen.Logic;
using EvdeRen.Logic.Serialization;

namespace EvdeRen.Logic
{
    public class LocationService : ILocationService
    {
        private readonly IJsonSerializer _jsonSerializer;
        private Location _currentLocation;
		readonly ILogger logger;

		public LocationService(IJsonSerializer jsonSerializer, ILogger logger)
        {
			this.logger = logger;
			_jsonSerializer = jsonSerializer;
        }

        /// <summary>
        /// Returns at once. onCompleted runs later from the completion event, and only when the
        /// download succeeded. The catch covers only setting up and starting the request.
        /// </summary>
        public void GetCurrentLocationAsync(Action<Location> onCompleted)
        {
            try
            {
                var webClient = new System.Net.WebClient();
                webClient.DownloadStringCompleted += (sender, e) =>
                {
                    if (e.Error == null)
                    {
                        var response = _jsonSerializer.DeserializeObject<Location>(e.Result);
                        _currentLocation = response;
                        onCompleted.SafeRaise(response);
                    }
                };
                webClient.DownloadStringAsync(new Uri("http://ipinfo.io/"));
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception occurs " + ex.Message);
            }
		}

		/// <summary>
		/// Null until a download has succeeded.
		/// </summary>
		public Location GetCurrentLocation()
		{
			return _currentLocation;
		}
    }
}
