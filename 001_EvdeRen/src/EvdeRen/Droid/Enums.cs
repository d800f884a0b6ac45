/*
 * Named constant sets for the Android layer. Several members are aliases that share one value, so
 * they compare equal and cannot appear as separate switch cases.
 */
namespace EvdeRen.Droid;

public enum ActionButtonEnum
{
    Positive,
    /// <summary>
    /// Ok and PositiveButton are aliases of Positive, and all three equal 0.
    /// </summary>
    Ok = Positive,
    PositiveButton = Positive,
    Negative,
    Neutral,
    Send,
    TouchOutside
}

public enum AnimationDirection
{
    Right,
    Horizontal = Right,
    Down
}

public enum CalcAction
{
    /// <summary>
    /// Each digit member equals its own digit, so casting a digit key to int gives its number. None
    /// sits below them at -1.
    /// </summary>
    None = -1,

    //Digit
    NumpadZero = 0,
    Zero = NumpadZero,
    NumpadOne = 1,
    NumpadTwo = 2,
    NumpadThree = 3,
    NumpadFour = 4,
    NumpadFive = 5,
    NumpadSix = 6,
    NumpadSeven = 7,
    NumpadEight = 8,
    NumpadNine = 9,
    Comma = 10,

    //Control
    Backspace = 11,

    //Binary action
    Addition = 12,
    Substraction = 13,
    Multiplication = 14,
    Division = 15,

    //Unary action
    Percent = 16,

    //Addition features
    /// <summary>
    ///     Indicates keyboard entering mode single note
    /// </summary>
    Note = 20,

    /// <summary>
    ///     Indicates keyboard entering mode recurring transaction
    /// </summary>
    Recurring = 21,

    //Result
    Result = 30
}

public enum DialogTypeEnum
{
    Content,
    SingleChoice,
    MultiChoice,
    CustomView,
    Currency
}

public enum IconTypes
{
    Black = 0,
    Silver = 1,
    Gold = 2
}

public enum IncomeType
{
    NetIncome,
    NetWorth
}

public enum LineType
{
    Expense,
    Income
}

public enum PurchaseType
{
    OneMonth = 0,
    OneYear = 1,
    Unlimited = 2
}
