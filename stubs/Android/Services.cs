// Plain stand-ins for the ad network (Android.Gms.Ads), analytics (Flurry) and store billing
// (Xamarin.InAppBilling). Billing answers unpaid: only a test's own call on BillingStore makes a
// product paid or owned.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Gms.Ads
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public const string DeviceIdEmulator = "EMULATOR";

        public List<string> TestDevices { get; } = new List<string>();

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public AdRequest Build() { return request; }
        }
    }

    public abstract class AdListener
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdClosed() { }
        public virtual void OnAdOpened() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
    }

    public class AdView : View
    {
        public AdView(Context context) : base(context, null) { }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }

        public void LoadAd(AdRequest request)
        {
            // Nothing is fetched, and no listener is called; the call only prints.
            Device.Print("[ad] banner " + AdUnitId + " loaded, test devices " + request.TestDevices.Count);
        }

        public void Resume() { Device.Print("[ad] banner resume"); }
        public void Pause() { Device.Print("[ad] banner pause"); }
        public void Destroy() { Device.Print("[ad] banner destroy"); }

        public override string Describe() { return base.Describe() + " banner " + AdUnitId; }
    }

    public class InterstitialAd
    {
        public InterstitialAd(Context context) { }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request)
        {
            // Loading finishes within the call and OnAdLoaded runs before LoadAd returns, whereas
            // the real ad loads over the network and calls back later, or calls OnAdFailedToLoad.
            IsLoaded = true;
            Device.Print("[ad] interstitial " + AdUnitId + " loaded");
            AdListener?.OnAdLoaded();
        }

        public void Show()
        {
            if (!IsLoaded) return;
            IsLoaded = false;
            Device.Print("[ad] interstitial " + AdUnitId + " shown");
            // Opened and closed are reported together within Show, with no time in which the ad
            // stays on screen.
            AdListener?.OnAdOpened();
            AdListener?.OnAdClosed();
        }
    }
}

namespace Flurry.Analytics
{
    public static class FlurryAgent
    {
        /// <summary>
        /// SetLogEnabled and Init do nothing in this stub.
        /// </summary>
        public static void SetLogEnabled(bool enabled) { }

        public static void Init(Context context, string apiKey) { }

        public static void OnStartSession(Context context, string apiKey)
        {
            Device.Print("[analytics] start session " + context.GetType().Name);
        }

        public static void OnEndSession(Context context)
        {
            Device.Print("[analytics] end session " + context.GetType().Name);
        }
    }
}

namespace Xamarin.InAppBilling
{
    public static class ItemType
    {
        public const string Product = "inapp";
        public const string Subscription = "subs";
    }

    public enum PurchaseState
    {
        Purchased = 0,
        Canceled = 1,
        Refunded = 2,
    }

    public class Product
    {
        public string ProductId { get; set; }
        public string Type { get; set; }
    }

    public class Purchase
    {
        public string ProductId { get; set; }
        public PurchaseState PurchaseState { get; set; }
        public string PurchaseToken { get; set; }
    }

    /// <summary>The store's side. Nothing is paid or owned unless a test's own call says so.</summary>
    public static class BillingStore
    {
        internal static readonly HashSet<string> Paid = new HashSet<string>();
        internal static readonly HashSet<string> Owned = new HashSet<string>();
        internal static readonly HashSet<string> ConsumeFails = new HashSet<string>();

        public static void SetPaid(string productId) { Paid.Add(productId); }
        public static void SetOwned(string productId) { Owned.Add(productId); }
        public static void FailConsume(string productId) { ConsumeFails.Add(productId); }

        public static void Reset()
        {
            Paid.Clear();
            Owned.Clear();
            ConsumeFails.Clear();
        }
    }

    public class InAppBillingServiceConnection
    {
        public InAppBillingServiceConnection(Activity activity, string publicKey)
        {
            BillingHandler = new InAppBillingHandler(activity);
        }

        public event Action OnConnected;
        public bool Connected { get; private set; }
        public InAppBillingHandler BillingHandler { get; private set; }

        public void Connect()
        {
            Device.Print("[billing] connect");
            Device.Post(() =>
            {
                Connected = true;
                OnConnected?.Invoke();
            });
        }

        public void Disconnect()
        {
            Connected = false;
            Device.Print("[billing] disconnect");
        }
    }

    public class InAppBillingHandler
    {
        private const int RequestCode = 1001;
        private const int ResultUserCanceled = 1;
        private readonly Activity activity;
        private string pendingProduct;

        internal InAppBillingHandler(Activity activity)
        {
            this.activity = activity;
        }

        public event Action<int, Bundle> OnGetProductsError;
        public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;
        public event Action<int, string> OnProductPurchasedError;
        public event Action<int, string> OnPurchaseConsumedError;
        public event Action<string> InAppBillingProcesingError;
        public event Action<int, Purchase, string, string> OnProductPurchased;

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
        {
            Device.Print("[billing] products " + string.Join(", ", skuList));
            // Every requested id comes back as a product, with only its id and type, whether or
            // not the store knows it; the real store returns only products it lists, with their
            // details.
            IList<Product> products = skuList.Select(id => new Product { ProductId = id, Type = itemType }).ToList();
            return Task.FromResult(products);
        }

        /// <summary>The store's purchase screen answers through the activity's OnActivityResult.</summary>
        public void BuyProduct(Product product)
        {
            pendingProduct = product.ProductId;
            bool paid = BillingStore.Paid.Contains(product.ProductId);
            Device.Print("[billing] buy " + product.ProductId + (paid ? ": paid" : ": not paid"));
            Device.Post(() => activity.DeliverResult(RequestCode, paid ? Result.Ok : Result.Canceled, new Intent("billing")));
        }

        public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != RequestCode || pendingProduct == null) return;
            var productId = pendingProduct;
            pendingProduct = null;
            if (resultCode != Result.Ok)
            {
                OnProductPurchasedError?.Invoke(ResultUserCanceled, productId);
                return;
            }
            BillingStore.Owned.Add(productId);
            var purchase = new Purchase { ProductId = productId, PurchaseState = PurchaseState.Purchased, PurchaseToken = "token-" + productId };
            OnProductPurchased?.Invoke(0, purchase, "{\"productId\":\"" + productId + "\"}", "");
        }

        public IList<Purchase> GetPurchases(string itemType)
        {
            // itemType is ignored, so every owned id comes back as a purchase whatever type was
            // asked for.
            return BillingStore.Owned.Select(id => new Purchase { ProductId = id, PurchaseState = PurchaseState.Purchased, PurchaseToken = "token-" + id }).ToList();
        }

        public bool ConsumePurchase(Purchase purchase)
        {
            if (BillingStore.ConsumeFails.Contains(purchase.ProductId))
            {
                Device.Print("[billing] consume " + purchase.ProductId + " failed");
                return false;
            }
            BillingStore.Owned.Remove(purchase.ProductId);
            Device.Print("[billing] consumed " + purchase.ProductId);
            return true;
        }
    }
}
