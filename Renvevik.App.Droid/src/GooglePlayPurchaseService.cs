/*
 * Play Billing implementation of the core purchase service for subscriptions. Each operation opens
 * a fresh BillingClient through Connect, awaits the setup result, does its work and calls
 * Disconnect in a finally block. GetPricesNative queries SKU details and maps them to core
 * Purchase models with decimal prices and currency symbols. BuyNative launches the billing flow
 * and awaits a TaskCompletionSource that OnPurchasesUpdated completes, then packs the matching
 * purchase into a GoogleReceipt. ParseBillingResult turns any non-OK response into an exception,
 * aborting the operation.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

using Android.App;
using Android.BillingClient.Api;
using Android.Provider;

using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;

using MvvmCross;

using Newtonsoft.Json;

namespace Renvevik.App.Droid
{
    //
    // This service implements purchasing in Play Store subscriptions
	//

	public class GooglePlayPurchaseService : PurchaseService
	{
		/// <summary>
		/// Lazily filled cache from ISO currency code to symbol. An entry is null when no culture
		/// uses that code.
		/// </summary>
		private Dictionary<string, string> _SymbolsByCode = new Dictionary<string, string>();

		private BillingClient BillingClient { get; set; }
		private BillingClient.Builder BillingClientBuilder { get; set; }
        
		//
		//
		// Get In App Billing Settings From PlayStore
		public bool IsConnected { get; set; }

		/// <summary>
		/// Completed by OnPurchasesUpdated with the billing result and purchase list. It is created
		/// only just before a billing flow is launched.
		/// </summary>
		TaskCompletionSource<(BillingResult, IList<Android.BillingClient.Api.Purchase>)> tcsPurchase;
		/// <summary>
		/// Completed with the connection outcome by the StartConnection setup callback.
		/// </summary>
		TaskCompletionSource<bool> tcsConnect;
        

		private Task<bool> Connect()
        {
			// Starting a new connection cancels any purchase wait and any earlier connect wait
			// still pending, so their awaiters receive a cancellation.
			tcsPurchase?.TrySetCanceled();
			tcsPurchase = null;

			tcsConnect?.TrySetCanceled();
			tcsConnect = new TaskCompletionSource<bool>();
			
			BillingClientBuilder = BillingClient.NewBuilder(Application.Context);
			
			// Routes purchase updates from the billing library to OnPurchasesUpdated.
			BillingClientBuilder.SetListener(OnPurchasesUpdated);
			
			BillingClient = BillingClientBuilder.EnablePendingPurchases().Build();
			// The first callback reports that setup finished. The second reports a service
			// disconnect, which only clears IsConnected and leaves tcsConnect untouched.
			BillingClient.StartConnection((billingResult) =>
			{
				Console.WriteLine($"Billing Setup Finished : {billingResult.ResponseCode} - {billingResult.DebugMessage}");
				
				if (billingResult.ResponseCode == BillingResponseCode.Ok)
					IsConnected = true;
				else
					IsConnected = false;

				tcsConnect?.TrySetResult(IsConnected);
			}, () => { IsConnected = false; });

			return tcsConnect.Task;
		}

		public void Disconnect()
		{
			// Null-conditional calls make a repeated Disconnect do nothing beyond resetting
			// IsConnected.
			BillingClientBuilder?.Dispose();
			BillingClientBuilder = null;

			BillingClient?.EndConnection();
			BillingClient?.Dispose();
			BillingClient = null;

			IsConnected = false;
		}

		public void OnPurchasesUpdated(BillingResult billingResult, IList<Android.BillingClient.Api.Purchase> purchases)
		{
			// TrySetResult does nothing when no purchase is waiting or the wait has already
			// completed.
			tcsPurchase?.TrySetResult((billingResult, purchases));
		}

		//
		// Your public Android in-app billing key - You can find this on your Google play developer console
		//
		public string PublicKey { get { return "YOUR_GOOGLE_PLAY_LICENSE_KEY"; } }

		//
		// Connect to PlayStore and get list of products
		//
		protected override async Task<Core.Models.Purchase[]> GetPricesNative(params string[] ids)
		{
			try
			{
				var connected = await Connect();

				if (connected)
				{
					const string type = "subs";
					var feature = BillingClient.IsFeatureSupported(BillingClient.FeatureType.Subscriptions);

					// Throws before the SKU query if the device's Play Store does not support
					// subscriptions.
					ParseBillingResult(feature);

					// IDs are lowercased, so the query always uses lower-case SKU IDs whatever
					// casing callers pass.
					ids = ids.Select(i => i.ToLower()).ToArray();

					var parameters = SkuDetailsParams.NewBuilder()
						.SetType(type)
						.SetSkusList(ids)
						.Build();

					var skuDetails = await BillingClient.QuerySkuDetailsAsync(parameters);

					ParseBillingResult(skuDetails?.Result);

					// PriceAmountMicros counts millionths of the currency unit, so 4990000 becomes
					// 4.99.
					return skuDetails.SkuDetails.Select(product =>
						new Core.Models.Purchase()
						{
							Id = product.Sku,
							Price = product.Price,
							PriceDecimal = Convert.ToDecimal(product.PriceAmountMicros) / 1000000,
							NativeObject = product,
							CurrencyCode = product.PriceCurrencyCode,
							CurrencySymbol = GetCurrencySymbolFromCurrencyCode(product.PriceCurrencyCode)
						}).ToArray();
				}
				else
				{
					throw new System.Exception("Unable to connect to the Play Store");
				}
			}
			catch (System.Exception)
			{
				// Rethrowing keeps the original stack, and the finally block still disconnects.
				throw;
			}
			finally
			{
				Disconnect();
			}
		}
		
		//
		// Request a purchase for the given product ID
		//
		protected override async Task<Receipt> BuyNative(Core.Models.Purchase purchase)
		{
			try
			{
				var connected = await Connect();

				if (connected)
				{
					//
					// Only allow one purchase request to run at a time
					//
					if (tcsPurchase?.Task != null && !tcsPurchase.Task.IsCompleted)
					{
						return null;
					}
	
					var parameters = SkuDetailsParams.NewBuilder()
						.SetType("subs")
						.SetSkusList(new List<string> { purchase.Id })
						.Build();

					var skuDetails = await BillingClient.QuerySkuDetailsAsync(parameters);
	
					ParseBillingResult(skuDetails?.Result);

					// Only the first returned SKU is used; an empty result means the product ID is
					// unknown.
					var skuDetail = skuDetails.SkuDetails.FirstOrDefault();

					if (skuDetail == null)
						throw new ArgumentException(purchase.Id + " does not exist");

					var user = UserProfile.Instance.User;

					// The user's ID and current artist ID are attached to the flow as account and
					// profile identifiers.
					var payload = BillingFlowParams.NewBuilder()
						.SetSkuDetails(skuDetail)
						.SetObfuscatedAccountId(user.ID)
						.SetObfuscatedProfileId(user.CurrentArtistID) // set to current datahero artist ID
						.Build();

					// Created before launching, so the listener has a source to complete when the
					// purchase result arrives.
					tcsPurchase = new TaskCompletionSource<(BillingResult, IList<Android.BillingClient.Api.Purchase>)>();

					BillingResult result = BillingClient.LaunchBillingFlow(Xamarin.Essentials.Platform.CurrentActivity, payload);

					// LaunchBillingFlow reports only whether the flow started; the purchase
					// outcome arrives later through OnPurchasesUpdated.
					ParseBillingResult(result);

					//
					// Wait until purchase has been made
					//
					var results = await tcsPurchase.Task;

					ParseBillingResult(results.Item1);

					// The purchase list may cover several SKUs, so the one containing the
					// requested ID is picked. A null list also leads to the exception below.
					var foundPurchase = results.Item2?.FirstOrDefault(p => p.Skus.Contains(purchase.Id));

					if (foundPurchase == null)
						throw new Exception("Missing purchase data");

						// TransactionId takes "TEST" when the purchase carries no order ID.
						var GReceipt = new GoogleReceipt
					{
						Id = purchase.Id,
						BundleId = Application.Context.PackageName,
						TransactionId = foundPurchase.OrderId ?? "TEST",
						PurchaseToken = foundPurchase.PurchaseToken,
						DeveloperPayload = foundPurchase.DeveloperPayload,
						RawJson = foundPurchase.OriginalJson,
						Signature = foundPurchase.Signature
					};

					return GReceipt;
				}
				else
				{
					throw new Exception("Unable to connect to the Play Store");
				}
			}
			finally
			{
				Disconnect();
			}
		}

		/// <summary>
		/// Any response code other than OK throws with the code in the message. Callers depend on
		/// this to stop the operation.
		/// </summary>
		private void ParseBillingResult(BillingResult result)
		{
			//
			// Check for success
			//
			if (result.ResponseCode != BillingResponseCode.Ok)
			{
				throw new System.Exception(string.Format("Sorry, something went wrong:{0}", result.ResponseCode));
			}
		}

		//
		// Figure out the currency sumbol from ISO format currency code (ie USD -> $, AU -> $) 
		//
		private string GetCurrencySymbolFromCurrencyCode(string currencyCode)
		{
			// A first lookup scans the RegionInfo of every specific culture and keeps the first
			// region using that currency, for example "EUR" giving "€". Later lookups read the
			// cache.
			if (!_SymbolsByCode.ContainsKey(currencyCode))
			{
				var regions = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures).Select(c => new System.Globalization.RegionInfo(c.Name));
				
				_SymbolsByCode.Add(currencyCode, regions.Where(r => r.ISOCurrencySymbol == currencyCode).Select(r => r.CurrencySymbol).FirstOrDefault());
			}

			return _SymbolsByCode[currencyCode];
		}

		//
		// Return product id for this device
		//
		public override Task<string> GetProductID(PricingPlan pricingPlan)
		{
			// Prefers the Google-specific product ID and falls back to the shared ProductID when
			// it is null.
			return Task.FromResult(pricingPlan.ProductIDGoogle ?? pricingPlan.ProductID);
		}

		#region "Private Classes"

		/// <summary>
		/// Product shape whose currency and micros fields map to snake_case JSON names through
		/// JsonProperty.
		/// </summary>
		private sealed class Product
		{
			public string Title { get; set; }

			public string Price { get; set; }

			public string Type { get; set; }

			public string Description { get; set; }

			public string ProductId { get; set; }

			[JsonProperty(PropertyName = "price_currency_code")]
			public string CurrencyCode { get; set; }

			[JsonProperty(PropertyName = "price_amount_micros")]
			public long MicrosPrice { get; set; }
		}

		private sealed class Order
		{
			public string PackageName { get; set; }

			public string OrderId { get; set; }

			public string ProductId { get; set; }

			public string DeveloperPayload { get; set; }

			public long PurchaseTime { get; set; }

			public int PurchaseState { get; set; }

			public string PurchaseToken { get; set; }

			public string Signature { get; set; }

			public string RawJson { get; set; }
		}

        #endregion
    }
}
