/*
 * Fetches partner offer availability for the user's current city and stores it in settings.
 * UpdatePartnerOffers asks the location service for a location, and OnLocationReceived turns a
 * known city into a request on the inherited service client. The completion handler then writes
 * each partner's flag to the settings service.
 */
using Proto;
using EvdeRen.Logic;

namespace Evderen.Logic.Partners
{
    public class PartnerProtocol : PartnerServiceClient, IPartnerProtocol
    {
        private ILocationService _locationService;
        private ISettingsService _settingsService;

        public PartnerProtocol(ILocationService location, ISettingsService settingsService)
        {
            _locationService = location;
            _settingsService = settingsService;

            // Subscribed in the constructor so the handler is in place before any request can
            // complete.
            GetPartnersAvailabilityCompleted += GetGetPartnersAvailabilityCompleted;
        }

        public void UpdatePartnerOffers()
        {
            _locationService.GetCurrentLocationAsync(OnLocationReceived);
        }

        private void OnLocationReceived(Location location)
        {
            // A null location or a blank city ends the chain, so no request is sent and settings
            // stay unchanged.
            if (location != null && !string.IsNullOrWhiteSpace(location.City))
            {
                var builder = PartnersAvailabilityRequest.CreateBuilder();
                builder.SetCity(location.City);
                GetPartnersAvailabilityAsync(builder.BuildPartial());
            }
        }

        public void GetGetPartnersAvailabilityCompleted(object sender, GetPartnersAvailabilityCompletedEventArgs e)
        {
            // Failed or empty responses are ignored, and previously stored availability stays as
            // it was.
            if (e.HasResponse && e.Result == Proto.API.Status.OK)
            {
                foreach (var partner in e.Response.PartnersAvailabilityList)
                {
                    string partnerName = partner.Partner;
                    bool isAvailable = partner.IsAvailibale;
                    _settingsService.SetPartnersOfferAvailability(partnerName, isAvailable);
                }
            }
        }
    }
}
