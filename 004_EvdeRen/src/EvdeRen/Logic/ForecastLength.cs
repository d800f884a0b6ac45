/*
 * Forecast spans: None is 0, Undefined is -1, and the month spans run 11 to 17, followed by Unlim
 * at 18.
 */
namespace EvdeRen.Logic
{
    public enum ForecastLength
    {
        None = 0,
        Month1 = 11,
        Month3 = 12,
        Month6 = 13,
        Month12 = 14,
        Month18 = 15,
        Month24 = 16,
        Month36 = 17,
        Unlim = 18,
        Undefined = -1,
    }
}
