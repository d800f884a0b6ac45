/*
 * Column value kinds numbered 0 to 5, with Default at zero.
 */
namespace EvdeRen.Logic
{
    public enum ColumnType
    {
        Default = 0,
        Boolean = 1,
        Varchar = 2,
        DateTime = 3,
        Int = 4,
        Decimal = 5,
    }
}
