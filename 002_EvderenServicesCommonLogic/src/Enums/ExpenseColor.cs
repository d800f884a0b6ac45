/*
 * Colour states for expenses and goals. Green is 0 and each following member takes the next
 * integer.
 */
namespace Evderen.Services.CommonLogic.Enums
{
    public enum ExpenseColor
    {
        Green = 0,
        Red,
        Orange,
        GreenFull,
        RedFull,
        Yellow,
        Blue,
        Brown,
        Color0,
        Default,
        Free,
        GoalDefault,
        GoalGreen,
        Natural,
        Violet
    }
}
