/*
 * Exposes a platinum text formatter and a step that resolves providers.
 */
using EvdeRen.Droid.TextFormatters;

namespace EvdeRen.Droid.Classes.Premium
{
    public interface IPlatinumPitchFactory
    {
        IPlatinumTextFormatter TextFormatter { get; }

        void ResolveProviders();
    }
}
