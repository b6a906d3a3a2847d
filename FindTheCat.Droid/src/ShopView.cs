/*
 * Runs the in-app store screen for two products: ad removal ("findthecat.noads") and an extra
 * answer ("findthecat.answer"). OnCreate resolves services, wires the buttons and opens a billing
 * connection. Once connected, it registers error handlers and loads the product list, which
 * BuyItem needs before any purchase can start. Purchase results come back through OnActivityResult
 * into a one-shot handler. Ad removal turns off the ads setting and is kept owned, while other
 * items are consumed, and an answer adds one to AnswersSetting. Billing failures are recorded in
 * ErrorMessage and IsError rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Droid.Views;
using Chance.MvvmCross.Plugins.UserInteraction;
using FindTheCat.Core;
using FindTheCat.Core.ViewModels;
using Cirrious.CrossCore;
using FindTheCat.Core.Services;
using Xamarin.InAppBilling;

namespace FindTheCat.Droid
{
    [Activity (Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ShopView : MvxActivity
    {
        /// <summary>
        /// Hides the base property with a typed cast, which throws InvalidCastException if the
        /// bound view model is not a ShopViewModel.
        /// </summary>
        public new ShopViewModel ViewModel
        {
            get { return (ShopViewModel)base.ViewModel; }
        }


        /// <summary>
        /// Root of the inflated layout. It is assigned after SetContentView, and customizeInterface
        /// uses it to apply the custom font.
        /// </summary>
        private ViewGroup layout;
        /// <summary>
        /// Stays null until getInventory finishes after the connection opens. Until then BuyItem
        /// does nothing.
        /// </summary>
        private IList<Product> products;
        private IGameSettings settings;
        private ISoundManager soundManager;
        private IInAppPurchase inAppPurchase;
        /// <summary>
        /// Replaced on every Connect call. Disconnect closes the previous one first.
        /// </summary>
        private InAppBillingServiceConnection billingConnection;


        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);

            // Resolved from the MvvmCross container before any click or billing handler can run,
            // since those handlers use these fields.
            settings = Mvx.Resolve<IGameSettings>();
            soundManager = Mvx.Resolve<ISoundManager>();
            inAppPurchase = Mvx.Resolve<IInAppPurchase>();
            Resources.GetDrawable(Resource.Drawable.bgShop);

            // Must come before the FindViewById calls below, which search the view tree this
            // inflates.
            this.SetContentView(Resource.Layout.Shop);

            layout = (ViewGroup) this.FindViewById(Resource.Id.mainLayout);

            Button btnBuyNoAds = (Button) this.FindViewById(Resource.Id.btnBuyNoAds);
            Button btnBuyAnswer = (Button) this.FindViewById(Resource.Id.btnBuyAnswer);
            Button btnRestorePurchases = (Button) this.FindViewById(Resource.Id.btnBuySurpriseBox);

            // The product IDs used here must match the IDs queried in getInventory, or BuyItem
            // finds no product and silently does nothing.
            btnBuyNoAds.Click += (sender, e) => {
                soundManager.PlaySound("click");
                BuyItem("findthecat.noads");
            };
            btnBuyAnswer.Click += (sender, e) => {
                soundManager.PlaySound("click");
                BuyItem("findthecat.answer");
            };
            // Re-applies owned purchases from Google Play rather than buying anything.
            btnRestorePurchases.Click += (sender, e) => {
                soundManager.PlaySound("click");
                UpdatePurchasedItems();
            };

            // Depends on layout having been assigned above.
            customizeInterface();
            Flurry.Analytics.FlurryAgent.SetLogEnabled(true);
            // OnCreate runs before OnStart, so Init happens before the first OnStartSession call.
            Flurry.Analytics.FlurryAgent.Init(this, Constants.FlurryID);

            // Connecting completes later through the OnConnected delegate, so products is still
            // null when OnCreate returns.
            Connect();
        }

        protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
        {
            Console.WriteLine("OnActivityResult() called");
            base.OnActivityResult(requestCode, resultCode, data);
            Console.WriteLine("OnActivityResult() resultCode " + resultCode);
            // Subscribes before handing the result to the billing handler, so the handler is in
            // place when the purchase is reported. It removes itself after one call.
            this.BillingConnection.BillingHandler.OnProductPurchased += HandleOnProductPurchased;
            this.BillingConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
        }


        void HandleOnProductPurchased (int response, Xamarin.InAppBilling.Purchase purchase, string purchaseData, string purchaseSignature)
        {
            // Unsubscribing first makes each subscription fire at most once.
            this.BillingConnection.BillingHandler.OnProductPurchased -= HandleOnProductPurchased;
            Console.WriteLine("HandleOnProductPurchased PurchaseState: " + purchase.PurchaseState);

            // Only completed purchases are acted on. Any other state leaves settings unchanged.
            if(purchase.PurchaseState == Xamarin.InAppBilling.PurchaseState.Purchased)
            {
                // Recorded on the shared purchase service before the branch, so it is set for ad
                // removal and for consumables alike.
                inAppPurchase.ProductId = purchase.ProductId;

                // Ad removal returns before consumePurchase, so it stays owned and
                // UpdatePurchasedItems can find it again on restore.
                if("findthecat.noads" == purchase.ProductId)
                {
                    removeAdPurchased();
                 return;
            }

                Console.WriteLine("consumePurchase (purchase) from HandleOnProductPurchased");

                consumePurchase(purchase);
            }
        }


        public void BuyItem(string key)
        {
            // products is null until inventory loads. An unknown key also finds no product, and in
            // both cases nothing happens and no error is set.
            if (products != null)
            {
                var product = products.FirstOrDefault (x => x.ProductId == key);
                if (product != null) {
                    this.BillingConnection.BillingHandler.BuyProduct (product);
                }
            }
        }


        public void Connect()
        {
            // Closes any existing connection before the field is overwritten.
            Disconnect ();
        
            this.billingConnection = new InAppBillingServiceConnection (this,Constants.PUBLIC_KEY);

            this.BillingConnection.Connect ();
            // When the connection opens, it marks the connection as open, hooks the five error
            // handlers, then awaits the product query.
            this.BillingConnection.OnConnected += async delegate {

                Console.WriteLine("Connected!!");

                IsConnected = true;

                this.BillingConnection.BillingHandler.OnGetProductsError += HandleOnGetProductsError;
                this.BillingConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += HandleOnInvalidOwnedItemsBundleReturned;
                this.BillingConnection.BillingHandler.OnProductPurchasedError += HandleOnProductPurchasedError;
                this.BillingConnection.BillingHandler.OnPurchaseConsumedError += HandleOnPurchaseConsumedError;
                this.BillingConnection.BillingHandler.InAppBillingProcesingError += HandleInAppBillingProcesingError;

                await this.getInventory ();

            };
        }


        public void Disconnect() 
        {
            // Does nothing before the first Connect or when already disconnected. Otherwise it
            // also clears the error state.
            if (this.BillingConnection != null && this.BillingConnection.Connected)
            {
                this.BillingConnection.Disconnect ();

                IsConnected = false;
                ErrorMessage = "";
                IsError = false;
                Console.WriteLine("Disconnect()");
            }
        }


        public void UpdatePurchasedItems ()
        {
            // Without an open connection the restore button does nothing.
            if (!IsConnected) return;

            Console.WriteLine("UpdatePurchasedItems ()");

            // "inapp" is Google Play's item type for managed products, so this lists every such
            // product the account still owns.
            var purchases = this.BillingConnection.BillingHandler.GetPurchases("inapp");

            // Owned ad removal is re-applied. Any other owned item is consumed again, granting its
            // reward. With nothing owned, the restore-failure alert is shown instead.
            if (purchases.Count > 0) 
            {
                foreach (Purchase purchase in purchases)
                { 
                    if ("findthecat.noads" == purchase.ProductId)
                    {
                        removeAdPurchased();
                    } 
                    else 
                    {
                        Console.WriteLine("consumePurchase (purchase)");

                        consumePurchase (purchase);
                    }
                }
            }
            else
            {
                string dialogTitle = "dialogtitle_purchase_restorefail";
                string dialogMsg = "dialogmessage_purchase_restorefail";
                Mvx.Resolve<IUserInteraction>().Alert(dialogMsg, null, dialogTitle, "OK");
            }
        }


        public string ProductId { get; set;}

        public bool IsConnected { get; set;}

        public bool IsError { get; set;}

        public string ErrorMessage {get; set;} 

        /// <summary>
        /// Null until Connect first runs.
        /// </summary>
        public InAppBillingServiceConnection BillingConnection
        {
            get { return billingConnection; }
        }


        #region BILLINGHANDLER ERROR EVENTS

        /// <summary>
        /// Each error handler looks up a localized string by resource name and stores it with
        /// IsError = true. Nothing in this class displays it.
        /// </summary>
        void HandleOnGetProductsError (int responseCode, Bundle ownedItems)
        {
            this.ErrorMessage = this.Resources.GetText(this.Resources.GetIdentifier("alert_iap_getproducterror", "string", this.PackageName));
            this.IsError = true;
        }

        void HandleOnInvalidOwnedItemsBundleReturned (Bundle ownedItems)
        {
            this.ErrorMessage = this.Resources.GetText(this.Resources.GetIdentifier("alert_iap_returned", "string", this.PackageName));
            IsError = true;
        }

        void HandleOnProductPurchasedError (int responseCode, string sku)
        {
            var errorText = this.Resources.GetText(this.Resources.GetIdentifier("alert_iap_purchaseerror", "string", this.PackageName));
            // Appends the SKU after a space, for example "<error text> findthecat.answer".
            this.ErrorMessage = string.Format("{0} {1}", errorText, sku);
            IsError = true;
        }

        void HandleOnPurchaseConsumedError (int responseCode, string token)
        {
            this.ErrorMessage = this.Resources.GetText(this.Resources.GetIdentifier("alert_iap_consumeerror", "string", this.PackageName));
            IsError = true;
        }

        void HandleInAppBillingProcesingError (string message)
        {
            var errorText = this.Resources.GetText(this.Resources.GetIdentifier("alert_iap_processingerror", "string", this.PackageName));
            // Appends the billing handler's message after a space.
            this.ErrorMessage = string.Format("{0} {1}", errorText, message);
            IsError = true;
        }

        #endregion BILLINGHANDLER ERROR EVENTS



        void handleOnProductPurchased (int response, Xamarin.InAppBilling.Purchase purchase, string purchaseData, string purchaseSignature)
        {
            this.BillingConnection.BillingHandler.OnProductPurchased -= handleOnProductPurchased;
            Console.WriteLine("handleOnProductPurchased PurchaseState: " + purchase.PurchaseState);

            if(purchase.PurchaseState == Xamarin.InAppBilling.PurchaseState.Purchased)
            {
                if("findthecat.noads" == purchase.ProductId)
                {
                    removeAdPurchased();
                    return;
                }

                Console.WriteLine("consumePurchase (purchase) from handleOnProductPurchased");

                consumePurchase(purchase);
            }
        }


        private void removeAdPurchased()
        {
            // Acts only while ads are still visible, so repeated restores change nothing and show
            // no second alert.
            if (settings.IsAdsVisibleSetting)
            {
                settings.IsAdsVisibleSetting = false;

                string dialogTitle = "dialogtitle_purchase_removeads";
                string dialogMsg = "dialogmessage_purchase_removeads";
                Mvx.Resolve<IUserInteraction>().Alert(dialogMsg, null, dialogTitle, "OK");
            }
        }


        private void consumePurchase (Xamarin.InAppBilling.Purchase purchase)
        {
            // Grants the reward only when consumption succeeds, so a failed consume leaves the
            // item owned and unrewarded.
            bool consumeResult = this.BillingConnection.BillingHandler.ConsumePurchase (purchase);

            if (consumeResult)
            {
                Console.WriteLine ("consumePurchase: "+ purchase.ProductId);
                // Only the answer product has a reward here. Any other consumed ID still gets the
                // success alert but changes no setting.
                switch(purchase.ProductId)
                {
                    case "findthecat.answer":  settings.AnswersSetting += 1; break;
                }


                Console.WriteLine("ConsumePurchase() successful");
                // Keeps the ID of the most recently consumed product.
                ProductId = purchase.ProductId;

                string dialogTitle = "dialogtitle_purchase_removeads";
                string dialogMsg = "dialogmessage_purchase_consumable";
                Mvx.Resolve<IUserInteraction>().Alert(dialogMsg, null, dialogTitle, "OK");
            }
            else 
            {
                // The purchase stays owned after a failed consume, so a later restore through
                // UpdatePurchasedItems lists it and tries again.
                this.ErrorMessage = string.Format("There was an error while consuming {0}. Please restart the app and return to this page again.", purchase.ProductId);
                IsError = true;
            }
        }
    
        private async Task getInventory()
        {
            // These IDs must match those passed to BuyItem by the buttons.
            var productIds = new List<string> ();
            productIds.Add ("findthecat.noads");
            productIds.Add("findthecat.answer");

            // Replaces the product list with whatever the store returns for these IDs as managed
            // products.
            products = await this.BillingConnection.BillingHandler.QueryInventoryAsync (productIds, ItemType.Product);

            if(products.Count == 0)
            {
                Console.WriteLine("No products available.");
            }
            else 
            {
                Console.WriteLine("Products Available ( "+ products.Count +" ) : ");
            }
        }


        protected override void OnStart()
        {
            base.OnStart();

            // Opens an analytics session for each start. OnStop closes it.
            Flurry.Analytics.FlurryAgent.OnStartSession(this, Constants.FlurryID);
        }

        protected override void OnStop()
        {
            base.OnStop();

            Flurry.Analytics.FlurryAgent.OnEndSession(this);
        }

        protected override void OnDestroy()
        {
            // Closes the billing connection before the base teardown, while the activity is still
            // usable.
            this.Disconnect ();
            base.OnDestroy();
        }

        private void customizeInterface()
        {
            // Applies the custom font across the layout tree captured in OnCreate.
            CustomFont font = new CustomFont(this);
        
            font.SetFont(layout);
        }
    }
}
