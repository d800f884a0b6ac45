/*
 * Card model contract that extends ICard with a read-only integer Order.
 */
namespace Feed.Model
{
    using Logic.Feed.Cards;

    public interface IModelCard : ICard
    {
        int Order { get; }
    }
}
