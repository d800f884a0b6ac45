// Stand-in for the app's server: fixed tables answered from the request (currency rates, partners, promo cards, remote config).
using System;
using System.Linq;
using Proto;

namespace EvdeRen.Server
{
    public static class Tables
    {
        // CardPlatform flags as the app sends them.
        private const int Ios = 1, Android = 2, AndroidTest = 4;

        // Units of each currency for one US dollar.
        private static readonly (string Id, double Rate)[] Rates =
        {
            ("USD", 1), ("EUR", 0.92), ("GBP", 0.79), ("RUB", 90.5), ("UAH", 41.2), ("BYN", 3.27), ("KZT", 470.3),
            ("CNY", 7.19), ("JPY", 149.8), ("CHF", 0.88), ("TRY", 32.4), ("PLN", 3.98), ("CZK", 22.9), ("GEL", 2.69), ("AMD", 388.5)
        };

        private static readonly (string Partner, string[] Cities)[] PartnerCities =
        {
            ("Tinkoff", new[] { "Moscow", "Saint Petersburg", "Kazan" }),
            ("Sberbank", new[] { "Moscow", "Saint Petersburg", "Novosibirsk", "Yekaterinburg" }),
            ("AlfaBank", new[] { "Moscow" })
        };

        private static readonly (string UId, string Language, int Platform, int Type, int Priority, long Timestamp, string Subject, string Title, string Description, string ActionTitle, string ActionLink)[] PromoCards =
        {
            ("card-sync-ru", "ru", Android | AndroidTest | Ios, 0, 1, 636000000000000000L,
                "Премиум", "Синхронизация", "Ваши данные на всех устройствах", "Подробнее", "https://evderen.app.example/sync"),
            ("card-sync-en", "en", Android | AndroidTest | Ios, 0, 1, 636000000000000000L,
                "Premium", "Synchronization", "Your data on all your devices", "Learn more", "https://evderen.app.example/sync"),
            ("card-sms-ru", "ru", Android | AndroidTest, 0, 2, 636100000000000000L,
                "Советы", "SMS от банка", "Расходы из SMS добавляются сами", "Включить", "https://evderen.app.example/sms"),
            ("card-sms-en", "en", Android | AndroidTest, 0, 2, 636100000000000000L,
                "Tips", "Bank SMS", "Expenses from bank SMS are added for you", "Turn on", "https://evderen.app.example/sms")
        };

        private static readonly (string Name, string Json, long Timestamp)[] RemoteSettings =
        {
            ("WebGiftSetting", "{\"Enabled\":true}", 636200000000000000L),
            ("AutoRenewableABTestPercent", "{\"Enabled\":false,\"Percent\":0}", 636000000000000000L)
        };

        public static CurrencyResponse Currencies(CurrencyRequest request) =>
            CurrencyResponse.CreateBuilder().SetResult(Result.OK)
                .AddRangeCurrencies(Rates.Select(r => CurrencyProto.CreateBuilder().SetCurrencyId(r.Id).SetValue(r.Rate).Build()))
                .Build();

        public static PartnersAvailabilityResponse Partners(PartnersAvailabilityRequest request)
        {
            var builder = PartnersAvailabilityResponse.CreateBuilder();
            if (string.IsNullOrWhiteSpace(request.City))
                return builder.SetResult(Proto.API.Status.ERROR).Build();
            return builder.SetResult(Proto.API.Status.OK)
                .AddRangePartnersAvailability(PartnerCities.Select(p => PartnerAvailabilityProto.CreateBuilder().SetPartner(p.Partner)
                    .SetIsAvailibale(p.Cities.Contains(request.City.Trim(), StringComparer.OrdinalIgnoreCase)).Build()))
                .Build();
        }

        public static CardsResponse Cards(CardsRequest request)
        {
            var platforms = request.CardPlatformList.Aggregate(0, (all, p) => all | p);
            var cards = PromoCards.Where(c => c.Timestamp > request.LastServerTimestamp
                && string.Equals(c.Language, request.Language, StringComparison.OrdinalIgnoreCase)
                && (platforms == 0 || (c.Platform & platforms) != 0)
                && (request.CardTypesList.Count == 0 || request.CardTypesList.Contains(c.Type))).ToList();
            return CardsResponse.CreateBuilder().SetResult(Result.OK)
                .SetServerTimeStamp(cards.Select(c => c.Timestamp).DefaultIfEmpty(request.LastServerTimestamp).Max())
                .AddRangeCards(cards.Select(c => CardProto.CreateBuilder().SetUId(c.UId).SetSubject(c.Subject).SetType(c.Type)
                    .SetTitle(c.Title).SetDescription(c.Description).SetActionTitle(c.ActionTitle).SetActionLink(c.ActionLink)
                    .SetPriority(c.Priority).SetCardPlatform(c.Platform).Build()))
                .Build();
        }

        public static GetRemoteConfigResponse RemoteConfig(GetRemoteConfigRequest request)
        {
            var settings = RemoteSettings.Where(s => s.Timestamp > request.Timestamp).ToList();
            return GetRemoteConfigResponse.CreateBuilder().SetResult(Result.OK)
                .SetTimestamp(settings.Select(s => s.Timestamp).DefaultIfEmpty(request.Timestamp).Max())
                .AddRangeSettings(settings.Select(s => RemoteSettingProto.CreateBuilder().SetName(s.Name).SetValue(s.Json).Build()))
                .Build();
        }
    }
}
