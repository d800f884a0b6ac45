/*
 * Supplies chart colors: a fixed gray, a random color, and full or faded colors chosen by index.
 */
namespace Logic.Statistics
{
    using EvdeRen.Data.Common;

    public interface IColorGenerator
    {
        Color Gray { get; }

        Color Random();

        Color ColorFromIndex(int index);

        Color FadedColorFromIndex(int index);
    }
}
