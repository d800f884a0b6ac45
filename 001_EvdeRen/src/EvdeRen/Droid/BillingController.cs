/*
 * Wraps the Google Play Billing client for one activity. Connect starts the client, and once setup
 * succeeds it queries in-app product details for every ProductId name and stores them in Products.
 * Purchase launches the billing flow for a product and remembers that product as pending. The
 * result arrives in OnPurchasesUpdated, which confirms the purchase through IPurchaseProtocol,
 * starts a licence check, and raises PaymentBilled and then SuccessfullPurchase. A failed purchase
 * raises UserCancelled instead. Events raised from billing callbacks are moved onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.BillingClient.Api;
using Android.Content;
using EvdeRen.Droid.Classes._Activities.PremiumScreens.Exceptions;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Purchases;
using EvdeRen.Purchases;

namespace EvdeRen.Droid
{
    public class BillingController : Java.Lang.Object, IPurchasesUpdatedListener, IBillingClientStateListener, IProductDetailsResponseListener
    {
        private const string PaymentMethod = "GooglePlay";

        private readonly CustomActivity _activity;
        private BillingClient _billingClient;
        private ProductDetails _pendingProduct;

        public IList<ProductDetails> Products { get; private set; }

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when
        /// nobody has subscribed.
        /// </summary>
        public event Action OnAvailableProductsReceived = () => { };
        public event Action SuccessfullPurchase = () => { };
        public event Action<string, string> PaymentBilled = (price, productId) => { };
        public event Action UserCancelled = () => { };

        public BillingController(CustomActivity activity)
        {
            _activity = activity;
        }

        public void Connect()
        {
            // Purchase updates are delivered to this object's OnPurchasesUpdated. Connect must run
            // before Purchase; otherwise the client is null and Purchase reports UserCancelled.
            _billingClient = BillingClient.NewBuilder(_activity).SetListener(this).EnablePendingPurchases().Build();
            _billingClient.StartConnection(this);
        }

        public void Disconnect()
        {
            _billingClient?.EndConnection();
        }

        public void OnBillingSetupFinished(BillingResult billingResult)
        {
            if (billingResult.ResponseCode != BillingResponseCode.Ok)
            {
                return;
            }

            // Distinct drops repeated names, so no product id is queried twice.
            var products = Enum.GetValues(typeof(ProductId)).Cast<ProductId>()
                .Select(id => id.GetName())
                .Distinct()
                .Select(sku => QueryProductDetailsParams.Product.NewBuilder().SetProductId(sku).SetProductType(BillingClient.ProductType.Inapp).Build())
                .ToList();
            _billingClient.QueryProductDetailsAsync(QueryProductDetailsParams.NewBuilder().SetProductList(products).Build(), this);
        }

        public void OnBillingServiceDisconnected()
        {
        }

        public void OnProductDetailsResponse(BillingResult billingResult, IList<ProductDetails> productDetails)
        {
            if (billingResult.ResponseCode != BillingResponseCode.Ok)
            {
                return;
            }

            Products = productDetails;
            _activity.RunOnUiThread(() => OnAvailableProductsReceived());
        }

        public void Purchase(ProductId productId)
        {
            // Calling this before the product query has answered throws instead of quietly doing
            // nothing.
            if (Products == null)
            {
                throw new BillingControllerNullProductsException();
            }

            var sku = productId.GetName();
            var product = Products.FirstOrDefault(p => p.ProductId == sku);
            if (product == null || _billingClient == null || !_billingClient.IsReady)
            {
                UserCancelled();
                return;
            }

            _pendingProduct = product;
            var flowParams = BillingFlowParams.NewBuilder()
                .SetProductDetailsParamsList(new List<BillingFlowParams.ProductDetailsParams>
                {
                    BillingFlowParams.ProductDetailsParams.NewBuilder().SetProductDetails(product).Build()
                })
                .Build();
            var result = _billingClient.LaunchBillingFlow(_activity, flowParams);
            if (result.ResponseCode != BillingResponseCode.Ok)
            {
                _pendingProduct = null;
                UserCancelled();
            }
        }

        public void OnPurchasesUpdated(BillingResult billingResult, IList<Android.BillingClient.Api.Purchase> purchases)
        {
            // The pending product is read and cleared first, so it applies to this update only.
            var product = _pendingProduct;
            _pendingProduct = null;

            var purchase = purchases?.FirstOrDefault(p => p.PurchaseState == PurchaseState.Purchased);
            if (billingResult.ResponseCode != BillingResponseCode.Ok || purchase == null)
            {
                _activity.RunOnUiThread(() => UserCancelled());
                return;
            }

            // The product id comes from the purchase itself and falls back to the pending product.
            // The price comes only from the pending product and is empty when no purchase was
            // pending, for example for an update that Purchase did not start.
            var productId = purchase.Products.FirstOrDefault() ?? product?.ProductId;
            var price = product?.Price() ?? string.Empty;
            // PurchaseTime is Unix milliseconds. It is sent as a UTC round-trip string in the form
            // yyyy-MM-ddTHH:mm:ss.fffffffZ.
            var purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds(purchase.PurchaseTime).UtcDateTime.ToString("o");

            IoCContainer.Container.Resolve<IPurchaseProtocol>().ConfirmPurchase(PaymentMethod, productId, purchaseDate,
                purchase.OrderId, purchase.PurchaseToken, false, success =>
                {
                    if (!success)
                    {
                        _activity.RunOnUiThread(() => UserCancelled());
                        return;
                    }

                    // The licence check is started but not awaited; the events fire straight after
                    // it on the UI thread.
                    IoCContainer.Container.Resolve<ILicenseManager>().VerifyAsync(null);
                    _activity.RunOnUiThread(() =>
                    {
                        PaymentBilled(price, productId);
                        SuccessfullPurchase();
                    });
                });
        }

        // Play Billing delivers purchase results through OnPurchasesUpdated; the activity result carries nothing for it.
        public void HandleOnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }
}
