/*
 * Billing error codes sit in the 200 range. EmptyPaymentData takes 201 implicitly, and the payment
 * gateway codes run explicitly from 210 to 216.
 */
namespace Evderen.Services.CommonLogic.Enums.ErrorCodes
{
    public enum BillingErrors
    {
        UnknownFailure = 200,
        EmptyPaymentData,
        PaidBillNotFound = 202,
        CloudPaymentsNullResponse = 210,
        CloudPaymentsUnableToProcess = 211,
        CloudPaymentsUnableToCreateRecurrent = 212,
        CloudPaymentsUnableToCancelRecurrent = 213,
        CloudPaymentsGatewayEmptyResponse = 214,
        CloudPaymentsGatewayNullResponse = 215,
        CloudPaymentsGatewayNullModelResponse = 216
    }
}
