/*
 * Manages promo card snippets. LoadPromoCards loads them and Downloaded fires with an int.
 * Snippets can be hidden by object or uid, all removed, or shown and hidden at once. GetSnippets
 * filters by any number of FeedSnippetType values.
 */
using System;
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data.Feed;

namespace Logic.Feed.Snippets
{
    public interface IPromoCardsService
    {
        event Action<int> Downloaded;

        CardPlatform CardPlatform { get; set; }

        void LoadPromoCards();

        void HideSnippet(FeedSnippet snippet);

        void HideSnippet(string uid);

        void RemovePromoCards();

        void UpdateCardsVisibility(bool hide);

        IEnumerable<FeedSnippet> GetSnippets(params FeedSnippetType[] types);
    }
}
