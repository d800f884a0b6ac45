/*
 * Presenter contract for redeeming a web gift code in a language.
 */
namespace EvdeRen.Droid.Classes._Activities.MainScreen.WebGiftPresenter
{
    public interface IWebGiftPresenter
    {
        void ApplyGift(string code, string language);
    }
}
