using System;

namespace Evderen.Services.CommonLogic.RemoteConfig
{
    // bitwise flags: make a combination if available on multiple platforms
    [Flags]
    public enum Platform
    {
        /// <summary>
        /// Here Android is 1, whereas CardPlatform gives 1 to Ios. Do not cast between the two.
        /// </summary>
        Android = 1,
        Ios = 1 << 1,
    }
}
