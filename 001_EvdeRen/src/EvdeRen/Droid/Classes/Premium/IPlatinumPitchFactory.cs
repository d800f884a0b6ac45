using EvdeRen.Droid.TextFormatters;
using EvdeRen.Droid.Premium.InAppProviders;

namespace EvdeRen.Droid.Classes.Premium
{
    public interface IPlatinumPitchFactory
    {
        IInAppProvider InAppProvider { get; }

        IPlatinumTextFormatter TextFormatter { get; }

        void ResolveProviders();
    }
}
