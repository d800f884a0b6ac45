/*
 * Lists gift request outcomes; Success aliases Ok and EmailAlreadyExists aliases EmailExists, so
 * each pair compares equal.
 */
namespace Logic.Promo
{
    public enum WebGiftResponse
    {
        Ok = 0,
        AlreadyOwned = 1,
        Error = 2,
        NoInternet = 3,
        EmailExists = 4,
        Success = Ok,
        EmailAlreadyExists = EmailExists
    }
}
