/*
 * Contract for requesting a web gift by email and language, with the outcome delivered through a
 * completion callback.
 */
namespace Logic.Promo.Protocol
{
    public delegate void ApplyWebGiftCompletedDelegate(Proto.ApplyWebGiftCompletedEventArgs agrs);


    public interface IWebGiftProtocol
    {
        void ApplyWebGift(string email, string language, ApplyWebGiftCompletedDelegate onCompleted);
    }
}
