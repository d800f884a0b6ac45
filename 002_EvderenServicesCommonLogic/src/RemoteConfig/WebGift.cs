/*
 * Remote configuration entry that only says whether the web gift is enabled.
 */
namespace Evderen.Services.CommonLogic.RemoteConfig
{
    public class WebGift
    {
        public bool Enabled { get; set; }
    }
}
