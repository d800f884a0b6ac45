/*
 * Flag values for card platforms, each a distinct bit, so they combine.
 */
using System;

namespace Evderen.Services.CommonLogic.Enums
{
    [Flags]
    public enum CardPlatform
    {
        Ios = 1,
        Android = 1 << 1,
        AndroidTest = 1 << 2
    }
}
