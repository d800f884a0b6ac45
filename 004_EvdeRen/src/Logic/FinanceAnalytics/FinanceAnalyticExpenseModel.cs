/*
 * Immutable pairing of a name with the percent given to the constructor, exposed as Value.
 */
namespace Logic.FinanceAnalytics
{
    public class FinanceAnalyticExpenseModel
    {
        public FinanceAnalyticExpenseModel(string name, int percent)
        {
            Name = name;
            Value = percent;
        }

        public string Name { get; private set; }

        public int Value { get; private set; }
    }
}
