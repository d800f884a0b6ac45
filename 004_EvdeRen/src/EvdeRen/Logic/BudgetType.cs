/*
 * Budget modes; the zero value NotChosen is also the enum's default.
 */
namespace EvdeRen.Logic
{
    public enum BudgetType
    {
        NotChosen = 0,
        Manual = 1,
        Automatic = 2,
        Monthly = 3
    }
}
