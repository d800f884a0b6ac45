/*
 * Flag set of license segments. None is zero, so segments combine by bitwise OR.
 */
using System;

namespace Evderen.Services.CommonLogic.RemoteConfig
{
    [Flags]
    public enum SaleUserLicenseSegment
    {
        None = 0,
        NoSub = 1,
        Limited = 1 << 1,
        Unlim = 1 << 2,
        Platinum = 1 << 3,
    }
}
