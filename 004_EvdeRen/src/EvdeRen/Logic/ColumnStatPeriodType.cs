/*
 * Period kinds as distinct powers of two, from 1 to 16, each taking its own bit.
 */
namespace EvdeRen.Logic
{
    public enum ColumnStatPeriodType
    {
        PastFull = 1,
        PastLastNonFull = 2,
        PastFirstNonFull = 4,
        Future = 8,
        Empty = 16,
    }
}
