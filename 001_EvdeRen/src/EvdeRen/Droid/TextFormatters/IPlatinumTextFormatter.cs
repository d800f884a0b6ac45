/*
 * Contract for supplying a pitch title, plus a configuration flag.
 */
namespace EvdeRen.Droid.TextFormatters
{
    public interface IPlatinumTextFormatter
    {
        bool IsForConfiguration { get; }

        string GetPitchTitle();
    }
}
