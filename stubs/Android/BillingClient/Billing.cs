// Stand-in for Google Play Billing (Android.BillingClient.Api): the store answers unpaid. Product details come from a small
// price table; a purchase flow ends with the user not paying; purchase queries find nothing, except purchases a test itself
// records through BillingClient.RecordTestPurchase (internal, seen only by the tests).
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Host;

[assembly: InternalsVisibleTo("EvdeRen.Tests")]

namespace Android.BillingClient.Api;

public enum BillingResponseCode
{
    ServiceDisconnected = -1, Ok = 0, UserCancelled = 1, ServiceUnavailable = 2, BillingUnavailable = 3,
    ItemUnavailable = 4, DeveloperError = 5, Error = 6, ItemAlreadyOwned = 7, ItemNotOwned = 8
}

public sealed class BillingResult : Java.Lang.Object
{
    internal BillingResult(BillingResponseCode code, string message = "") { ResponseCode = code; DebugMessage = message; }

    public BillingResponseCode ResponseCode { get; }
    public string DebugMessage { get; }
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

public interface IPurchasesResponseListener
{
    void OnQueryPurchasesResponse(BillingResult billingResult, IList<Purchase> purchases);
}

public abstract class BillingClient : Java.Lang.Object
{
    static readonly List<Purchase> _testPurchases = new();

    public static class ProductType
    {
        public const string Inapp = "inapp";
        public const string Subs = "subs";
    }

    public static Builder NewBuilder(Context context) => new Builder();

    // a purchase the store knows of; only tests call this
    internal static void RecordTestPurchase(string productId, string productType)
    {
        lock (_testPurchases) _testPurchases.Add(new Purchase(productId, productType, "test-" + Guid.NewGuid().ToString("N")));
    }

    internal static void ClearTestPurchases()
    {
        lock (_testPurchases) _testPurchases.Clear();
    }

    public abstract bool IsReady { get; }
    public abstract void StartConnection(IBillingClientStateListener listener);
    public abstract void EndConnection();
    public abstract void QueryProductDetailsAsync(QueryProductDetailsParams @params, IProductDetailsResponseListener listener);
    public abstract BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams @params);
    public abstract void QueryPurchasesAsync(QueryPurchasesParams @params, IPurchasesResponseListener listener);

    public sealed class Builder : Java.Lang.Object
    {
        IPurchasesUpdatedListener _listener;

        internal Builder() { }

        public Builder SetListener(IPurchasesUpdatedListener listener) { _listener = listener; return this; }
        public Builder EnablePendingPurchases() => this;

        public BillingClient Build() =>
            new StoreClient(_listener ?? throw new ArgumentException("Please provide a valid listener for purchases updates."));
    }

    sealed class StoreClient : BillingClient
    {
        readonly IPurchasesUpdatedListener _listener;
        bool _ready;

        public StoreClient(IPurchasesUpdatedListener listener) { _listener = listener; }

        public override bool IsReady => _ready;

        public override void StartConnection(IBillingClientStateListener listener)
        {
            _ready = true;
            Device.Post(() => listener.OnBillingSetupFinished(new BillingResult(BillingResponseCode.Ok)));
        }

        public override void EndConnection() => _ready = false;

        public override void QueryProductDetailsAsync(QueryProductDetailsParams @params, IProductDetailsResponseListener listener)
        {
            if (!_ready) { Device.Post(() => listener.OnProductDetailsResponse(new BillingResult(BillingResponseCode.ServiceDisconnected), new List<ProductDetails>())); return; }
            var details = @params.Products.Select(p => new ProductDetails(p.ProductId, p.ProductType)).ToList();
            Device.Post(() => listener.OnProductDetailsResponse(new BillingResult(BillingResponseCode.Ok), details));
        }

        // the store's purchase screen opens and the user leaves it without paying
        public override BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams @params)
        {
            if (!_ready) return new BillingResult(BillingResponseCode.ServiceDisconnected);
            Device.Post(() => _listener.OnPurchasesUpdated(new BillingResult(BillingResponseCode.UserCancelled, "not paid"), null));
            return new BillingResult(BillingResponseCode.Ok);
        }

        public override void QueryPurchasesAsync(QueryPurchasesParams @params, IPurchasesResponseListener listener)
        {
            List<Purchase> found;
            lock (_testPurchases) found = _testPurchases.Where(p => p.ProductType == @params.ProductType).ToList();
            var code = _ready ? BillingResponseCode.Ok : BillingResponseCode.ServiceDisconnected;
            Device.Post(() => listener.OnQueryPurchasesResponse(new BillingResult(code), _ready ? found : new List<Purchase>()));
        }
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
        Offer = new PricingPhase(price, id.Contains("year") ? "P1Y" : id.Contains("month") ? "P1M" : "");
    }

    internal PricingPhase Offer { get; }

    public string ProductId { get; }
    public string ProductType { get; }
    public string Title => ProductId + " (EvdeRen)";
    public string Name => ProductId;
    public string Description => ProductId;

    public OneTimePurchaseOfferDetails GetOneTimePurchaseOfferDetails() =>
        ProductType == BillingClient.ProductType.Inapp ? new OneTimePurchaseOfferDetails(Offer) : null;

    public IList<SubscriptionOfferDetails> GetSubscriptionOfferDetails() =>
        ProductType == BillingClient.ProductType.Subs ? new List<SubscriptionOfferDetails> { new(ProductId, Offer) } : null;

    public sealed class OneTimePurchaseOfferDetails : Java.Lang.Object
    {
        readonly PricingPhase _phase;
        internal OneTimePurchaseOfferDetails(PricingPhase phase) { _phase = phase; }
        public string FormattedPrice => _phase.FormattedPrice;
        public long PriceAmountMicros => _phase.PriceAmountMicros;
        public string PriceCurrencyCode => _phase.PriceCurrencyCode;
    }

    public sealed class SubscriptionOfferDetails : Java.Lang.Object
    {
        internal SubscriptionOfferDetails(string productId, PricingPhase phase)
        {
            OfferToken = "offer-" + productId;
            PricingPhases = new PricingPhases(new List<PricingPhase> { phase });
        }

        public string OfferToken { get; }
        public PricingPhases PricingPhases { get; }
    }

    public sealed class PricingPhases : Java.Lang.Object
    {
        internal PricingPhases(IList<PricingPhase> list) { PricingPhaseList = list; }
        public IList<PricingPhase> PricingPhaseList { get; }
    }

    public sealed class PricingPhase : Java.Lang.Object
    {
        internal PricingPhase(decimal price, string period)
        {
            PriceAmountMicros = (long)(price * 1_000_000);
            FormattedPrice = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            BillingPeriod = period;
        }

        public string FormattedPrice { get; }
        public long PriceAmountMicros { get; }
        public string PriceCurrencyCode => "USD";
        public string BillingPeriod { get; }
    }
}

public class Purchase : Java.Lang.Object
{
    internal Purchase(string productId, string productType, string token)
    {
        Products = new List<string> { productId };
        ProductType = productType;
        PurchaseToken = token;
        OrderId = "GPA.test-" + token.Substring(token.Length - 8);
        PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    internal string ProductType { get; }
    public IList<string> Products { get; }
    public string PurchaseToken { get; }
    public string OrderId { get; }
    public long PurchaseTime { get; }
    public PurchaseState PurchaseState => PurchaseState.Purchased;
    public bool IsAcknowledged => true;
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

public sealed class QueryPurchasesParams : Java.Lang.Object
{
    QueryPurchasesParams(string type) { ProductType = type; }

    internal string ProductType { get; }

    public static Builder NewBuilder() => new Builder();

    public sealed class Builder : Java.Lang.Object
    {
        string _type;
        public Builder SetProductType(string productType) { _type = productType; return this; }
        public QueryPurchasesParams Build() => new QueryPurchasesParams(_type ?? throw new ArgumentException("Product type must be set"));
    }
}

public sealed class BillingFlowParams : Java.Lang.Object
{
    BillingFlowParams(IList<ProductDetailsParams> list) { Products = list; }

    internal IList<ProductDetailsParams> Products { get; }

    public static Builder NewBuilder() => new Builder();

    public sealed class Builder : Java.Lang.Object
    {
        IList<ProductDetailsParams> _list = new List<ProductDetailsParams>();
        public Builder SetProductDetailsParamsList(IList<ProductDetailsParams> productDetailsParamsList) { _list = productDetailsParamsList; return this; }
        public BillingFlowParams Build() => new BillingFlowParams(_list);
    }

    public sealed class ProductDetailsParams : Java.Lang.Object
    {
        ProductDetailsParams(ProductDetails details, string offerToken) { ProductDetails = details; OfferToken = offerToken; }

        internal ProductDetails ProductDetails { get; }
        internal string OfferToken { get; }

        public static Builder NewBuilder() => new Builder();

        public sealed class Builder : Java.Lang.Object
        {
            ProductDetails _details;
            string _offerToken;
            public Builder SetProductDetails(ProductDetails productDetails) { _details = productDetails; return this; }
            public Builder SetOfferToken(string offerToken) { _offerToken = offerToken; return this; }
            public ProductDetailsParams Build() => new ProductDetailsParams(_details ?? throw new ArgumentException("ProductDetails is required"), _offerToken);
        }
    }
}
