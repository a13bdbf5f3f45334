// Stands in for Play Billing (Xamarin.Android.Google.BillingClient; no Play Store here): connects at once; the store lists the products and ends a billing flow with the purchase that a test sets, by default none (the user cancels), so nothing is bought.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android.BillingClient.Api
{
    public enum BillingResponseCode
    {
        Ok = 0,
        UserCancelled = 1,
        FeatureNotSupported = -2,
    }

    public class BillingResult : Java.Lang.Object
    {
        public BillingResult(BillingResponseCode responseCode, string debugMessage = "")
        {
            ResponseCode = responseCode;
            DebugMessage = debugMessage;
        }

        public BillingResponseCode ResponseCode { get; }
        public string DebugMessage { get; }
    }

    public class SkuDetails : Java.Lang.Object
    {
        public string Sku { get; set; }
        public string Type { get; set; } = "subs";
        public string Price { get; set; }
        public long PriceAmountMicros { get; set; }
        public string PriceCurrencyCode { get; set; }
    }

    public class Purchase : Java.Lang.Object
    {
        public IList<string> Skus { get; set; } = new List<string>();
        public string OrderId { get; set; }
        public string PurchaseToken { get; set; }
        public string DeveloperPayload { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
    }

    public class SkuDetailsResult : Java.Lang.Object
    {
        public BillingResult Result { get; set; }
        public IList<SkuDetails> SkuDetails { get; set; }
    }

    public class SkuDetailsParams : Java.Lang.Object
    {
        public string Type { get; private set; }
        public IList<string> Skus { get; private set; }

        public static Builder NewBuilder() => new Builder();

        public class Builder : Java.Lang.Object
        {
            private readonly SkuDetailsParams _Params = new SkuDetailsParams();

            public Builder SetType(string type)
            {
                _Params.Type = type;
                return this;
            }

            public Builder SetSkusList(IList<string> skus)
            {
                _Params.Skus = skus;
                return this;
            }

            public SkuDetailsParams Build() => _Params;
        }
    }

    public class BillingFlowParams : Java.Lang.Object
    {
        public SkuDetails SkuDetails { get; private set; }

        public static Builder NewBuilder() => new Builder();

        public class Builder : Java.Lang.Object
        {
            private readonly BillingFlowParams _Params = new BillingFlowParams();

            public Builder SetSkuDetails(SkuDetails skuDetails)
            {
                _Params.SkuDetails = skuDetails;
                return this;
            }

            public Builder SetObfuscatedAccountId(string id) => this;

            public Builder SetObfuscatedProfileId(string id) => this;

            public BillingFlowParams Build() => _Params;
        }
    }

    public class BillingClient : Java.Lang.Object
    {
        private Action<BillingResult, IList<Purchase>> _Listener;

        /// <summary>The store's products: the app's four subscriptions. Listing them buys nothing.</summary>
        public static IList<SkuDetails> Products { get; } = new[] { ("renvevik_individual_monthly", 4.99m), ("renvevik_individual_annual", 49.99m), ("renvevik_band_monthly", 8.99m), ("renvevik_band_annual", 89.99m) }
            .Select(p => new SkuDetails { Sku = p.Item1, Price = "$" + p.Item2, PriceAmountMicros = (long)(p.Item2 * 1000000), PriceCurrencyCode = "USD" }).ToList();

        /// <summary>How a billing flow ends: the purchase made for the product, or null (cancelled). Only a test sets it.</summary>
        public static Func<SkuDetails, Purchase> PurchaseAnswer { get; set; }

        public static Builder NewBuilder(Context context) => new Builder();

        /// <summary>
        /// Calls setupFinished with Ok before returning, and never calls disconnected; the real
        /// client reports setup later, once it has connected to the Play Store.
        /// </summary>
        public void StartConnection(Action<BillingResult> setupFinished, Action disconnected) => setupFinished(new BillingResult(BillingResponseCode.Ok));

        public void EndConnection()
        {
        }

        public BillingResult IsFeatureSupported(string feature) => new BillingResult(BillingResponseCode.Ok);

        public Task<SkuDetailsResult> QuerySkuDetailsAsync(SkuDetailsParams parameters)
        {
            var found = Products.Where(p => p.Type == parameters.Type && parameters.Skus.Contains(p.Sku)).ToList();
            return Task.FromResult(new SkuDetailsResult { Result = new BillingResult(BillingResponseCode.Ok), SkuDetails = found });
        }

        public BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams parameters)
        {
            var purchase = PurchaseAnswer?.Invoke(parameters.SkuDetails);
            // The listener hears the outcome before this method returns: UserCancelled with a null
            // list when PurchaseAnswer is unset or gives null. The real client opens the Play
            // purchase screen and reports to the listener later.
            _Listener?.Invoke(new BillingResult(purchase == null ? BillingResponseCode.UserCancelled : BillingResponseCode.Ok), purchase == null ? null : new List<Purchase> { purchase });
            return new BillingResult(BillingResponseCode.Ok);
        }

        public static class FeatureType
        {
            public const string Subscriptions = "subscriptions";
        }

        public class Builder : Java.Lang.Object
        {
            private readonly BillingClient _Client = new BillingClient();

            public Builder SetListener(Action<BillingResult, IList<Purchase>> listener)
            {
                _Client._Listener = listener;
                return this;
            }

            public Builder EnablePendingPurchases() => this;

            /// <summary>
            /// Builds even when EnablePendingPurchases or SetListener was not called; the real
            /// builder throws in both cases.
            /// </summary>
            public BillingClient Build() => _Client;
        }
    }
}
