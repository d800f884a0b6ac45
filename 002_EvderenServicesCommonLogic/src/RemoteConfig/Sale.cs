/*
 * Remote configuration entry for a sale; it has no members.
 */
namespace Evderen.Services.CommonLogic.RemoteConfig
{
    public class Sale
    {
    }
}
