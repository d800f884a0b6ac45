// Stand-in for the app's server: SMS banks and patterns from a small table. Finds banks by sender, keeps the SMS the app
// sends, and selects a bank's patterns by matching those SMS texts against them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Proto;

namespace EvdeRen.Server
{
    public class SmsCenter
    {
        // PatternPurpose values as the app stores them.
        private const int Income = 1, TransferIn = 2, TransferOut = 3, Expense = 4, Amount = 5, Currency = 6, Merchant = 7, Service = 8;
        private const long Published = 636000000000000000L;

        private static readonly (string Id, string Name, string Phone)[] Banks =
        {
            ("6a1f0f52-3b8e-4c8e-9d41-0a6f1c2b9001", "Sberbank", "900"),
            ("6a1f0f52-3b8e-4c8e-9d41-0a6f1c2b9002", "Tinkoff", "Tinkoff"),
            ("6a1f0f52-3b8e-4c8e-9d41-0a6f1c2b9003", "Alfa-Bank", "Alfa-Bank")
        };

        private static readonly (string Id, string BankId, int Purpose, string Value)[] Patterns =
        {
            ("p-900-expense", Banks[0].Id, Expense, @"(Покупка|Оплата|Списание)"),
            ("p-900-income", Banks[0].Id, Income, @"(Зачисление|Поступление)"),
            ("p-900-transfer-out", Banks[0].Id, TransferOut, @"Перевод \d+([.,]\d+)?р? на"),
            ("p-900-amount", Banks[0].Id, Amount, @"\d+([.,]\d{1,2})?(?=\s?(р|руб|RUB))"),
            ("p-900-currency", Banks[0].Id, Currency, @"(р|руб|RUB)\b"),
            ("p-900-merchant", Banks[0].Id, Merchant, @"(?<=\d(?:р|руб) ).+?(?= Баланс|$)"),
            ("p-tinkoff-expense", Banks[1].Id, Expense, @"(Pokupka|Покупка|Oplata|Оплата)"),
            ("p-tinkoff-income", Banks[1].Id, Income, @"(Popolnenie|Пополнение)"),
            ("p-tinkoff-amount", Banks[1].Id, Amount, @"\d+([.,]\d{1,2})?(?=\s?(RUB|USD|EUR))"),
            ("p-tinkoff-currency", Banks[1].Id, Currency, @"(RUB|USD|EUR)\b"),
            ("p-alfa-expense", Banks[2].Id, Expense, @"(Pokupka|Покупка)"),
            ("p-alfa-income", Banks[2].Id, Income, @"(Postuplenie|Поступление)"),
            ("p-alfa-amount", Banks[2].Id, Amount, @"\d+([.,]\d{1,2})?(?=\s?(RUR|RUB|USD|EUR))"),
            ("p-alfa-service", Banks[2].Id, Service, @"(Parol|Пароль|kod|код)")
        };

        private static readonly int[] KindPurposes = { Income, TransferIn, TransferOut, Expense, Service };

        private readonly List<ServerSms> received = new List<ServerSms>();

        public GetBankResponse GetBank(GetBankRequest request)
        {
            var bank = Banks.FirstOrDefault(b => string.Equals(b.Phone, request.PhoneNumber?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (bank.Id == null)
                return GetBankResponse.CreateBuilder().SetResult(RequestResult.NotFound).Build();
            return GetBankResponse.CreateBuilder().SetResult(RequestResult.Ok)
                .SetBank(Proto.Bank.CreateBuilder().SetId(bank.Id).SetName(bank.Name).SetPhoneNumber(bank.Phone).SetTimestamp(Published).Build())
                .Build();
        }

        public ResultResponse Receive(ServerSmsRequest request)
        {
            received.AddRange(request.ItemsList.Where(s => !string.IsNullOrEmpty(s.Text)));
            return Accounts.Reply(Result.OK);
        }

        // The bank's field patterns always; of its kind patterns (income, expense...) those that match an SMS received
        // from that bank, or all of them while none was received.
        public SelectPatternsResponse SelectPatterns(SelectPatternsRequest request)
        {
            var bank = Banks.FirstOrDefault(b => b.Id == request.BankId);
            var response = SelectPatternsResponse.CreateBuilder().SetBankId(request.BankId);
            if (bank.Id == null)
                return response.SetResult(RequestResult.NotFound).Build();

            var texts = received.Where(s => s.BankId == bank.Id)
                .Select(s => s.Text).ToList();
            var selected = Patterns.Where(p => p.BankId == bank.Id
                && (!KindPurposes.Contains(p.Purpose) || texts.Count == 0 || texts.Any(t => Regex.IsMatch(t, p.Value, RegexOptions.IgnoreCase))));
            return response.SetResult(RequestResult.Ok).AddRangePatterns(selected.Select(ToProto)).Build();
        }

        public GetUpdatesResponse GetUpdates(GetUpdatesRequest request)
        {
            var updated = Patterns.Where(p => request.BankIdsList.Contains(p.BankId) && Published > request.Timestamp).ToList();
            return GetUpdatesResponse.CreateBuilder().SetResult(CommandResultProto.SUCCESS)
                .SetTimestamp(Math.Max(request.Timestamp, updated.Count > 0 ? Published : 0))
                .AddRangePatterns(updated.Select(ToProto))
                .Build();
        }

        private static SmsPatternProto ToProto((string Id, string BankId, int Purpose, string Value) p) =>
            SmsPatternProto.CreateBuilder().SetId(p.Id).SetBankId(p.BankId).SetPurpose(p.Purpose).SetValue(p.Value).SetTimestamp(Published).Build();
    }
}
