using Android.Host;
using EvdeRen.Droid;
using EvdeRen.Purchases;
using Xunit;

namespace EvdeRen.Tests.Android
{
    [Collection("Android device")]
    public class BillingTests
    {
        // The store stand-in answers with prices, but a purchase flow ends unpaid: the app hears "cancelled", never "bought".
        [Fact]
        public void Purchase_EndsUnpaid()
        {
            Device.Reset();
            var billing = new BillingController(new CustomActivity());
            bool cancelled = false, bought = false;
            billing.UserCancelled += () => cancelled = true;
            billing.SuccessfullPurchase += () => bought = true;

            billing.Connect();
            Device.Drain();
            Assert.Contains(billing.Products, p => p.ProductId == ProductId.OneYear.GetName());

            billing.Purchase(ProductId.OneYear);
            Device.Drain();
            Assert.True(cancelled);
            Assert.False(bought);
        }
    }
}
