/*
 * Handles web gifts per email. ApplyGift reports a WebGiftResponse through a callback, and gifted
 * emails can be checked or removed.
 */
using System;

namespace Logic.Promo
{
    public interface IWebGiftManager
    {
        bool NeedShowGift();

        bool NeedShowGiftInLeftMenu();

        bool IsEmailGifted(string email);

        void SetGiftShown();

        void ApplyGift(string email, string language, Action<WebGiftResponse> responseAction);

        void DeleteEmailFromGifted(string email);
    }
}
