/*
 * Abstracts the clock so callers read local and UTC time and ticks through one interface.
 */
using System;

namespace Services.CommonLogic.Common
{
    public interface IDateTimeService
    {
        DateTime Now { get; }
        DateTime UtcNow { get; }
        long Ticks { get; }
        long UtcTicks { get; }
    }
}
