/*
 * Feed cards share only a Date, which lets IFeedService return mixed cards as ICard.
 */
using System;

namespace Logic.Feed.Cards
{
    public interface ICard
    {
        DateTime Date { get; }
    }
}
