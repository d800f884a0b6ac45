namespace EvdeRen.Droid.Classes.Premium.TextFormatters
{
    public interface IPlatinumTextFormatter
    {
        bool IsForConfiguration { get; }

        string GetPitchTitle();
    }
}
