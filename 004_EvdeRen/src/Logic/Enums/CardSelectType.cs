/*
 * Card selection order; ByCreateTimestamp is 0 and so is the default value.
 */
namespace Logic.Enums
{
    public enum CardSelectType
    {
        ByCreateTimestamp,
        ByUpdateTimestamp,
    }
}
