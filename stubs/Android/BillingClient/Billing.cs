// Stand-in for Google Play Billing (Android.BillingClient.Api): the store answers unpaid. Product details come from a small
// price table; a purchase flow ends with the user not paying.
using Android.App;
using Android.Content;
using Android.Host;

namespace Android.BillingClient.Api;

public enum BillingResponseCode
{
    ServiceDisconnected = -1, Ok = 0, UserCancelled = 1, ServiceUnavailable = 2, BillingUnavailable = 3,
    ItemUnavailable = 4, DeveloperError = 5, Error = 6, ItemAlreadyOwned = 7, ItemNotOwned = 8
}

public sealed class BillingResult : Java.Lang.Object
{
    internal BillingResult(BillingResponseCode code) { ResponseCode = code; }

    public BillingResponseCode ResponseCode { get; }
}

public interface IBillingClientStateListener
{
    void OnBillingSetupFinished(BillingResult billingResult);
    void OnBillingServiceDisconnected();
}

public interface IPurchasesUpdatedListener
{
    void OnPurchasesUpdated(BillingResult billingResult, IList<Purchase> purchases);
}

public interface IProductDetailsResponseListener
{
    void OnProductDetailsResponse(BillingResult billingResult, IList<ProductDetails> productDetails);
}

public sealed class BillingClient : Java.Lang.Object
{
    readonly IPurchasesUpdatedListener _listener;
    bool _ready;

    BillingClient(IPurchasesUpdatedListener listener) { _listener = listener; }

    public static class ProductType
    {
        public const string Inapp = "inapp";
        public const string Subs = "subs";
    }

    /// <summary>
    /// The context is ignored in this stub, unlike the Play Billing library, which binds to the
    /// store service through it.
    /// </summary>
    public static Builder NewBuilder(Context context) => new Builder();

    public bool IsReady => _ready;

    public void StartConnection(IBillingClientStateListener listener)
    {
        _ready = true;
        Device.Post(() => listener.OnBillingSetupFinished(new BillingResult(BillingResponseCode.Ok)));
    }

    public void EndConnection() => _ready = false;

    public void QueryProductDetailsAsync(QueryProductDetailsParams @params, IProductDetailsResponseListener listener)
    {
        if (!_ready) { Device.Post(() => listener.OnProductDetailsResponse(new BillingResult(BillingResponseCode.ServiceDisconnected), new List<ProductDetails>())); return; }
        // Every requested product gets details in this stub, unlike the Play Billing library,
        // which returns only the products set up for the app in the store.
        var details = @params.Products.Select(p => new ProductDetails(p.ProductId, p.ProductType)).ToList();
        Device.Post(() => listener.OnProductDetailsResponse(new BillingResult(BillingResponseCode.Ok), details));
    }

    // the store's purchase screen opens and the user leaves it without paying
    public BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams @params)
    {
        if (!_ready) return new BillingResult(BillingResponseCode.ServiceDisconnected);
        Device.Post(() => _listener.OnPurchasesUpdated(new BillingResult(BillingResponseCode.UserCancelled), null));
        return new BillingResult(BillingResponseCode.Ok);
    }

    public sealed class Builder : Java.Lang.Object
    {
        IPurchasesUpdatedListener _listener;

        internal Builder() { }

        public Builder SetListener(IPurchasesUpdatedListener listener) { _listener = listener; return this; }
        /// <summary>
        /// Nothing is recorded, and Build here does not need this call, unlike the Play Billing
        /// library, whose Build throws when pending purchases were not enabled.
        /// </summary>
        public Builder EnablePendingPurchases() => this;

        public BillingClient Build() =>
            new BillingClient(_listener ?? throw new ArgumentException("Please provide a valid listener for purchases updates."));
    }
}

public class ProductDetails : Java.Lang.Object
{
    // the store's price table: (words in the product id, price in USD); the first match wins
    static readonly (string[] Words, decimal Price)[] PriceTable =
    {
        (new[] { "threeyear", "3year" }, 39.99m),
        (new[] { "year" }, 19.99m),
        (new[] { "month3", "3month" }, 6.99m),
        (new[] { "month", "monthly" }, 2.99m),
        (Array.Empty<string>(), 49.99m),
    };

    internal ProductDetails(string productId, string productType)
    {
        ProductId = productId;
        ProductType = productType;
        var id = productId.ToLowerInvariant();
        var price = PriceTable.First(p => p.Words.Length == 0 || p.Words.Any(id.Contains)).Price;
        Offer = new PricingPhase(price);
    }

    internal PricingPhase Offer { get; }

    public string ProductId { get; }
    public string ProductType { get; }

    public OneTimePurchaseOfferDetails GetOneTimePurchaseOfferDetails() =>
        ProductType == BillingClient.ProductType.Inapp ? new OneTimePurchaseOfferDetails(Offer) : null;

    public IList<SubscriptionOfferDetails> GetSubscriptionOfferDetails() =>
        ProductType == BillingClient.ProductType.Subs ? new List<SubscriptionOfferDetails> { new(Offer) } : null;

    public sealed class OneTimePurchaseOfferDetails : Java.Lang.Object
    {
        readonly PricingPhase _phase;
        internal OneTimePurchaseOfferDetails(PricingPhase phase) { _phase = phase; }
        public string FormattedPrice => _phase.FormattedPrice;
        public string PriceCurrencyCode => _phase.PriceCurrencyCode;
    }

    public sealed class SubscriptionOfferDetails : Java.Lang.Object
    {
        internal SubscriptionOfferDetails(PricingPhase phase) { PricingPhases = new PricingPhases(new List<PricingPhase> { phase }); }

        public PricingPhases PricingPhases { get; }
    }

    public sealed class PricingPhases : Java.Lang.Object
    {
        internal PricingPhases(IList<PricingPhase> list) { PricingPhaseList = list; }
        public IList<PricingPhase> PricingPhaseList { get; }
    }

    public sealed class PricingPhase : Java.Lang.Object
    {
        internal PricingPhase(decimal price) { FormattedPrice = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture); }

        public string FormattedPrice { get; }
        /// <summary>
        /// The currency is fixed in this stub, unlike the Play Billing library, where it follows
        /// the user's store country.
        /// </summary>
        public string PriceCurrencyCode => "USD";
    }
}

public class Purchase : Java.Lang.Object
{
    // the store stand-in completes no purchase, so none is ever made
    Purchase() { }

    public IList<string> Products { get; }
    public string PurchaseToken { get; }
    public string OrderId { get; }
    public long PurchaseTime { get; }
    public PurchaseState PurchaseState { get; }
}

public enum PurchaseState { UnspecifiedState = 0, Purchased = 1, Pending = 2 }

public sealed class QueryProductDetailsParams : Java.Lang.Object
{
    QueryProductDetailsParams(IList<Product> products) { Products = products; }

    internal IList<Product> Products { get; }

    public static Builder NewBuilder() => new Builder();

    public sealed class Builder : Java.Lang.Object
    {
        IList<Product> _products = new List<Product>();
        public Builder SetProductList(IList<Product> productList) { _products = productList; return this; }
        public QueryProductDetailsParams Build() => new QueryProductDetailsParams(_products);
    }

    public sealed class Product : Java.Lang.Object
    {
        Product(string id, string type) { ProductId = id; ProductType = type; }

        internal string ProductId { get; }
        internal string ProductType { get; }

        public static Builder NewBuilder() => new Builder();

        public sealed class Builder : Java.Lang.Object
        {
            string _id, _type;
            public Builder SetProductId(string productId) { _id = productId; return this; }
            public Builder SetProductType(string productType) { _type = productType; return this; }
            public Product Build() => new Product(_id ?? throw new ArgumentException("Product id must be provided."), _type ?? throw new ArgumentException("Product type must be provided."));
        }
    }
}

public sealed class BillingFlowParams : Java.Lang.Object
{
    BillingFlowParams() { }

    public static Builder NewBuilder() => new Builder();

    public sealed class Builder : Java.Lang.Object
    {
        /// <summary>
        /// The list is ignored in this stub, unlike the Play Billing library, which requires it and
        /// whose Build throws when no product details were given.
        /// </summary>
        public Builder SetProductDetailsParamsList(IList<ProductDetailsParams> productDetailsParamsList) => this;
        public BillingFlowParams Build() => new BillingFlowParams();
    }

    public sealed class ProductDetailsParams : Java.Lang.Object
    {
        ProductDetailsParams() { }

        public static Builder NewBuilder() => new Builder();

        public sealed class Builder : Java.Lang.Object
        {
            ProductDetails _details;
            public Builder SetProductDetails(ProductDetails productDetails) { _details = productDetails; return this; }
            public ProductDetailsParams Build() => _details == null ? throw new ArgumentException("ProductDetails is required") : new ProductDetailsParams();
        }
    }
}
