/*
 * Gathers promo, news, premium and ad snippets, filtered by settings and license state, and packs
 * them into a single feed card. BuildCards first dates the card from the latest transaction. It
 * returns nothing if that date falls outside the period or if no snippet survives. Each Get method
 * returns an empty sequence when its condition fails, and the AddRange order decides the order
 * among snippets of equal priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderen.Services.CommonLogic.Common;
using EvdeRen.Data;
using EvdeRen.Data.Feed;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using Logic.Feed.Cards;
using Logic.Feed.Snippets;
using Services.CommonLogic.Common;

namespace Logic.Feed.Builders
{
    public class FeedSnippetsCardsBuilder: IFeedSnippetsCardsBuilder{
        private readonly IPromoCardsService _promoSnippetsService;
        private readonly IFbAdsService _fbSnippetsService;
        private readonly ISettingsService _settingsService;
        private readonly ILicenseManager _licenseManager;
        private readonly IDateTimeService _dateTimeService;

        public FeedSnippetsCardsBuilder(IPromoCardsService promoSnippetsService, IFbAdsService fbSnippetsService, 
            ISettingsService settingsService, ILicenseManager licenseManager, IDateTimeService dateTimeService){
            _promoSnippetsService = promoSnippetsService;
            _fbSnippetsService = fbSnippetsService;
            _settingsService = settingsService;
            _licenseManager = licenseManager;
            _dateTimeService = dateTimeService;
        }

        public IList<FeedSnippetsCard> BuildCards(DateInterval forPeriod, DateTime latestTransactionDate){
            var cards = new List<FeedSnippetsCard>();

            // GetDate is evaluated twice and reads the clock each time; the check uses an
            // inclusive start and an exclusive end.
            if (GetDate(latestTransactionDate)<forPeriod.StartDateInclude || GetDate(latestTransactionDate) >= forPeriod.EndDateInclude){
                return cards;
            }

            var snippets = new List<FeedSnippet>();
            snippets.AddRange(GetAdSnippets());
            snippets.AddRange(GetNewsSnippets());
            snippets.AddRange(GetPremiumPitchSnippets());
            snippets.AddRange(GetPremiumSnippets());
            snippets.AddRange(GetFbAdSnippets());
            snippets.AddRange(GetSubscriptionSnippets());
            snippets.AddRange(GetShareSnippets());
            snippets.AddRange(GetRateUsSnippets());
            snippets.AddRange(GetFinanceAnalyticSnippets());
            snippets.AddRange(GetGoalSnippets());

            if (snippets.Count == 0){
                return cards;
            }

            var card = new FeedSnippetsCard();
            card.Date = GetDate(latestTransactionDate);
            // OrderBy is stable and deferred: snippets with equal Priority keep their AddRange
            // order, and the sort runs again each time Snippets is enumerated.
            card.Snippets = snippets.OrderBy(snippet => snippet.Priority);
            cards.Add(card);

            return cards;
        }

        /// <summary>
        /// A transaction dated in the future falls back to today; otherwise the card sits at 01:00
        /// of the transaction's day. For example, a latest transaction three days ago at 18:30
        /// gives that day at 01:00.
        /// </summary>
        private DateTime GetDate(DateTime latestTransactionDate){
            return latestTransactionDate <= _dateTimeService.Now
                ? latestTransactionDate.Date.AddHours(1)
                : _dateTimeService.Now.Date.AddHours(1);
        }

        private IEnumerable<FeedSnippet> GetPremiumSnippets()
        {
            var snippets = new List<FeedSnippet>();

            // Licensed users get none. Unlicensed users get three premium offers (one-year,
            // unlimited and monthly), each with priority 5.
            if (_licenseManager.HasLicense)
            {
                return snippets;
            }
            var snippet = new FeedSnippet();
            snippet.Title = Text.Current.PremiumYear;
            snippet.Priority = 5;
            snippet.Type = FeedSnippetType.PremiumOneYearSubscription;
            snippets.Add(snippet);

            snippet = new FeedSnippet();
            snippet.Title = Text.Current.PremiumUlimit;
            snippet.Priority = 5;
            snippet.Type = FeedSnippetType.PremiumUnlimitedSubscription;
            snippets.Add(snippet);

            snippet = new FeedSnippet();
            snippet.Title = Text.Current.PremiumMonth;
            snippet.Priority = 5;
            snippet.Type = FeedSnippetType.PremiumMonth;
            snippets.Add(snippet);

            return snippets;
        }

        private IEnumerable<FeedSnippet> GetFbAdSnippets(){
            // When ads are allowed, the loaded ads are returned without the Hidden filter applied
            // to promo snippets.
            if (!_settingsService.HideAds){
                return _fbSnippetsService.GetLoadedAds();
            }

            IEnumerable<FeedSnippet> snippets = new List<FeedSnippet>();

            return snippets;
        }

        private IEnumerable<FeedSnippet> GetAdSnippets(){
            // Mobile app links appear only when ads are not hidden, and snippets flagged Hidden
            // are removed.
            if (!_settingsService.HideAds){
                return _promoSnippetsService.GetSnippets(FeedSnippetType.MobileAppLink)
                    .Where(s => !s.Hidden);
            }

            IEnumerable<FeedSnippet> snippets = new List<FeedSnippet>();

            return snippets;
        }

        private IEnumerable<FeedSnippet> GetNewsSnippets(){
            return _promoSnippetsService.GetSnippets(FeedSnippetType.News);
        }

        private IEnumerable<FeedSnippet> GetSubscriptionSnippets(){
            // The newsletter subscription offer needs all three conditions: no saved newsletter
            // email (null or empty), no license, and ads not hidden.
            if (string.IsNullOrEmpty(_settingsService.EmailForNewsletter) &&
                !_licenseManager.HasLicense &&
                !_settingsService.HideAds){
                return _promoSnippetsService.GetSnippets(FeedSnippetType.Subscription)
                    .Where(s => !s.Hidden);
            }

            IEnumerable<FeedSnippet> snippets = new List<FeedSnippet>();

            return snippets;
        }

        private IEnumerable<FeedSnippet> GetShareSnippets(){
            // Share snippets follow the same HideAds rule as app links.
            if (!_settingsService.HideAds){
                return _promoSnippetsService.GetSnippets(FeedSnippetType.Share)
                    .Where(s => !s.Hidden);
            }

            IEnumerable<FeedSnippet> snippets = new List<FeedSnippet>();

            return snippets;
        }

        private IEnumerable<FeedSnippet> GetRateUsSnippets(){
            // Rate-us snippets are requested in every case and filtered only by their Hidden flag.
            // News, knowledge and goal snippets pass through without that filter.
            return _promoSnippetsService.GetSnippets(FeedSnippetType.RateUs)
                .Where(s => !s.Hidden);
        }

        private IEnumerable<FeedSnippet> GetFinanceAnalyticSnippets()
        {
            return _promoSnippetsService.GetSnippets(FeedSnippetType.Knowledge);
        }
        
        private IEnumerable<FeedSnippet> GetGoalSnippets()
        {
            return _promoSnippetsService.GetSnippets(FeedSnippetType.Goal);
        }
        
        private IEnumerable<FeedSnippet> GetPremiumPitchSnippets()
        {
            // The discount pitch is dropped only for the Unlimited license type; any other
            // LicenseType value still receives it.
            if (_licenseManager.LicenseType == LicenseType.Unlimited)
            {
                IEnumerable<FeedSnippet> snippets = new List<FeedSnippet>();

                return snippets;
            }
            return _promoSnippetsService.GetSnippets(FeedSnippetType.PremiumDiscountPitch);
        }
    }
}
