/*
 * Holds only a Success code of zero, below every other error range shown.
 */
namespace Evderen.Services.CommonLogic.Enums.ErrorCodes
{
    public enum CommonErrors
    {
        Success = 0
    }
}
