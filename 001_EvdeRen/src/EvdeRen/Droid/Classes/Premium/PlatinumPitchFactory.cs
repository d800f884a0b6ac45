/*
 * Picks, from injected collections, the first in-app provider and the first text formatter whose
 * IsForConfiguration is true, and exposes them through read-only properties. Selection runs once
 * in the constructor and again on each ResolveProviders call, so callers can re-pick after the
 * state behind IsForConfiguration changes.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Droid.Premium;
using EvdeRen.Droid.Premium.InAppProviders;
using EvdeRen.Droid.TextFormatters;
using EvdeRen.Droid.Utils;

namespace EvdeRen.Droid.Classes.Premium
{
    public class PlatinumPitchFactory : IPlatinumPitchFactory
    {
        private readonly IEnumerable<IInAppProvider> providers;
        private readonly IAndroidUtils androidUtils;
        private readonly IEnumerable<IPlatinumTextFormatter> textFormatters;

        /// <summary>
        /// Cached choices; they keep their value until ResolveProviders runs again.
        /// </summary>
        private IPlatinumTextFormatter textFormatter;
        private IInAppProvider inAppProvider;

        public IInAppProvider InAppProvider
        {
            get { return inAppProvider; }
        }

        public IPlatinumTextFormatter TextFormatter
        {
            get { return textFormatter; }
        }

        public PlatinumPitchFactory(IAndroidUtils androidUtils, IEnumerable<IInAppProvider> providers,
                                    IEnumerable<IPlatinumTextFormatter> platinumTextFormatters)
        {
            this.textFormatters = platinumTextFormatters;
            this.androidUtils = androidUtils;
            this.providers = providers;

            ResolveProviders();
        }

        /// <summary>
        /// Resolves the formatter before the provider. First throws InvalidOperationException when
        /// nothing matches, so each collection needs at least one entry reporting
        /// IsForConfiguration at the time of the call.
        /// </summary>
        public void ResolveProviders()
        {
            textFormatter = ReseolveTextFormatter();
            inAppProvider = ResolveInappProviderProvider();

        }

        private IInAppProvider ResolveInappProviderProvider()
        {
            return providers.First((IInAppProvider f) => f.IsForConfiguration);
        }

        private IPlatinumTextFormatter ReseolveTextFormatter()
        {
            return textFormatters.First(f => f.IsForConfiguration);
        }
    }
}
