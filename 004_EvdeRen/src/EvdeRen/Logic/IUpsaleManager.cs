using System;
using EvdeRen.Premium;

namespace EvdeRen.Logic
{
    /// <summary>
    /// Manager of showing upsale
    /// </summary>
    public interface IUpsaleManager
    {
        /// <summary>
        /// Receive url for banners upsale in main screen alerts premium cards
        /// screen
        /// </summary>
        /// <returns>string is url, PremiumFromScreenEnum is tag for analytics</returns>
        Tuple<PremiumFromScreenEnum, String> GetPromoBtnInfo();

        /// <summary>
        /// Need to be shown upsale button
        /// </summary>
        bool IsPromoBtnNeedToBeShown { get; }
    }
}
