/*
 * Checks core rules through services resolved from a CoreFixture: licence storage bound to the
 * device key, transaction amount validation, built-in currency conversion, and reading amounts and
 * currencies out of bank SMS texts.
 */
using System.Text;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Serialization;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Sms;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Sms.Parser;
using Xunit;

namespace EvdeRen.Tests.Core
{
    [Collection("Android device")]
    public class CoreRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own fixture, which
        /// Dispose releases afterwards.
        /// </summary>
        readonly CoreFixture app = new CoreFixture();

        public void Dispose() => app.Dispose();

        [Fact]
        public void Stored_licence_is_only_read_back_under_this_devices_key_and_untampered()
        {
            var crypt = app.Get<ICryptService>();
            var repository = app.Get<ILicenseRepository>();
            var deviceKey = app.Get<ISettingsService>().DeviceUid;
            // Expiry is thirty days ahead, so only the key or a changed byte can keep the licence
            // from loading.
            var expires = DateTime.UtcNow.AddDays(30).Ticks;
            var json = Encoding.UTF8.GetBytes("{\"Type\":2,\"ExpireDate\":" + expires + "}");
            LicenseManager Reload() => new LicenseManager(repository, crypt, app.Get<ISettingsService>(), app.Get<IJsonSerializer>());

            repository.SaveLicense(crypt.Encrypt(json, "another device"));
            Assert.False(Reload().HasLicense);

            var tampered = crypt.Encrypt(json, deviceKey);
            // One flipped bit in the ciphertext, even under the right key, must still be refused.
            tampered[20] ^= 1;
            repository.SaveLicense(tampered);
            Assert.False(Reload().HasLicense);

            repository.SaveLicense(crypt.Encrypt(json, deviceKey));
            Assert.True(Reload().HasLicense);
        }

        [Theory]
        [InlineData("0", "")]
        [InlineData("abc", "")]
        [InlineData("-5", "")]
        [InlineData("10", "x")]
        public void Transaction_amounts_that_are_not_positive_numbers_are_refused(string source, string destination)
        {
            string error = null;
            // Each case breaks one rule (zero, not a number, a negative source, a non-numeric
            // destination) and must report a message through the callback.
            var result = app.Get<ITransactionAmountValidator>().CheckTransaction(source, destination, e => error = e);

            Assert.False(result.Item1);
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void Empty_destination_amount_takes_the_source_amount()
        {
            // The tuple is (valid, source, destination); the callback can be null here because no
            // error is expected.
            var result = app.Get<ITransactionAmountValidator>().CheckTransaction("12.5", "", null);

            Assert.Equal(Tuple.Create(true, 12.5m, 12.5m), result);
        }

        [Fact]
        public void Built_in_rates_convert_each_currency_to_the_main_one()
        {
            // 15873 PKR, rounded after conversion, must come to 100 in the main currency.
            Assert.Equal(100m, Math.Round(app.Get<ICurrencyService>().ConvertToDefault(15873m, "PKR")));
        }

        [Theory]
        [InlineData("Spisanie 1,234.56 USD", 1234.56, "USD")]
        [InlineData("Oplata 1.234,5 EUR", 1234.5, "EUR")]
        [InlineData("Pokupka 15 000 руб. Balans", 15000, "RUB")]
        [InlineData("Zachislenie $ 7 nothing", 0, null)]
        [InlineData("Debit USD 250 card", 250, "USD")]
        [InlineData("Debit USD 1234.56 card", 1234.56, "USD")]
        public void Sms_amount_and_currency_in_the_banks_formats(string message, double amount, string currency)
        {
            // InlineData cannot hold decimal constants, so amounts arrive as double and are cast;
            // the "$ 7 nothing" case expects 0 and a null currency.
            Assert.Equal((decimal)amount, app.Get<IAmountParser>().Parse(message));
            Assert.Equal(currency, app.Get<ICurrencyParser>().Parse(message));
        }
    }
}
