namespace Evderen.Services.CommonLogic.Enums
{
    public enum ExpenseColor
    {
        Green = 0,
        Red,
        Orange,
        GreenFull,
        RedFull,
        Yellow
    }
}
