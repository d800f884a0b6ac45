// CurrencyRateService imports this namespace; nothing of it is used yet.
namespace Evderen.Services.CommonLogic.Settings
{
}
