/*
 * Google Play implementation of uxIapManager that drives a native Java helper and pairs its
 * asynchronous JSON replies with the callers. Each query, purchase or restore gets a request id
 * from the native call and records the callback in _requests, along with the products involved for
 * queries and purchases. The matching listener parses the reply, removes the record, builds
 * IapEventArgs from resultCode and resultMessage, fills in product data and invokes the callback.
 * Payments are allowed only after OnStarted reports success.
 */
using System;
using System.Collections.Generic;
using uxLib.Assemblies;
using NiceJson;
using UnityEngine;

namespace uxLib.InAppPurchases
{
	internal class uxIapManager_GP : uxIapManager
	{		
		/// <summary>
		/// Remembers what a pending native request is for: the products to update or return,
		/// whether to reset them, and the callback.
		/// </summary>
		private class Request
		{
			public int RequestId;
			public bool Reset;
			public uxIapProduct[] Products;
			public IapEventHandler callback;
		}

		/// <summary>
		/// Native result codes; GetResultCode translates them.
		/// </summary>
		public const int IAP_OK							= 0;
		public const int IAP_USER_CANCELED				= 1;
		public const int IAP_BILLING_UNAVAILABLE		= 3;
		public const int IAP_ITEM_UNAVAILABLE			= 4;
		public const int IAP_DEVELOPER_ERROR			= 5;
		public const int IAP_ERROR						= 6;
		public const int IAP_ITEM_ALREADY_OWNED			= 7;
		public const int IAP_ITEM_NOT_OWNED				= 8;
		public const int IAP_UNKNOWN_EXCEPTION 			= -1000;
		public const int IAP_REMOTE_EXCEPTION			= -1001;
		public const int IAP_INVALID_OPERATION_EXCEPTION = -1002;
		public const int IAP_OBJECT_DISPOSED_EXCEPTION	= -1003;
		public const int IAP_BAD_RESPONSE_EXCEPTION 	= -1004;
		public const int IAP_NOT_SUPPORTED_EXCEPTION	= -1005;
		public const int IAP_BUSY 						= -1100;
		public const int IAP_VERIFICATION_FAILED		= -1101;

		private Dictionary<int, Request> _requests = new Dictionary<int, Request>();

		private bool _canMakePayment;

		private const string JSON_KEY_REQUEST_ID = "requestId";
		private const string JSON_KEY_RESULT_CODE = "resultCode";
		private const string JSON_KEY_RESULT_MESSAGE = "resultMessage";
		private const string JSON_KEY_DATA = "data";
		private const string JSON_KEY_PRODUCT_ID = "productId";
		private const string JSON_KEY_PRICE = "price";

		#region Native instance cycle

		protected override void CreateNativeInstance()
		{
			using (AndroidJavaClass nativeClass = new AndroidJavaClass("com.uxlib.iap.googleplay.IapHelper"))
			{
				_bridge.Ptr = nativeClass.CallStatic<AndroidJavaObject>("getInstance");
			}
		}

		protected override void DestroyNativeInstance()
		{
			_bridge.Ptr = null;
		}

		#endregion

		/// <summary>
		/// Codes not listed, such as IAP_ERROR (6), IAP_DEVELOPER_ERROR (5) or
		/// IAP_REMOTE_EXCEPTION, become UnknownException; busy and item-not-owned both become
		/// Failed.
		/// </summary>
		private IapResultCodes GetResultCode(int nativeCode)
		{
			switch (nativeCode) {
			case IAP_OK:
				return IapResultCodes.Ok;
			case IAP_BUSY:
				return IapResultCodes.Failed;
            case IAP_ITEM_NOT_OWNED:
                return IapResultCodes.Failed;
			case IAP_USER_CANCELED:
				return IapResultCodes.Cancelled;
			case IAP_VERIFICATION_FAILED:
				return IapResultCodes.VerificationFailed;
			case IAP_BILLING_UNAVAILABLE:
				return IapResultCodes.ServiceUnavailabe;
			case IAP_ITEM_UNAVAILABLE:
				return IapResultCodes.ItemUnavailable;
			case IAP_ITEM_ALREADY_OWNED:
				return IapResultCodes.ItemAlreadyOwned;
			case IAP_NOT_SUPPORTED_EXCEPTION:
				return IapResultCodes.NotSupported;
			case IAP_INVALID_OPERATION_EXCEPTION:
				return IapResultCodes.InvalidOperationException;
			}  
			return IapResultCodes.UnknownException;
		}

		private IapEventArgs CreateEventArgs(JsonNode json)
		{
			// A reply without resultCode defaults to -1, which is unlisted and so yields
			// UnknownException.
			IapResultCodes code = GetResultCode(json.GetInt (JSON_KEY_RESULT_CODE, -1));
			return new IapEventArgs (code, json.GetString (JSON_KEY_RESULT_MESSAGE, null));
		}

		private bool ParseResponse(string msg, out JsonNode json, out Request req)
		{
			req = null;
			json = null;
			if (string.IsNullOrEmpty (msg))
				return false;
			json = JsonNode.ParseJsonString (msg);
			int requestId = json.GetInt (JSON_KEY_REQUEST_ID, -1);
			// A matched request is removed even when its callback is null, but true is returned
			// only when there is a callback to run; this is why the listeners can call
			// req.callback without a null check.
			if (requestId >= 0 && _requests.TryGetValue (requestId, out req)) {
				_requests.Remove (requestId);
				if (req.callback != null) 
					return true;
			}
			return false;
		}

		private Request AddRequest(int reqId, IapEventHandler callback)
		{
			Request req = new Request ();
			req.RequestId = reqId;
			req.callback = callback;
			// Throws ArgumentException if the id is still pending.
			_requests.Add (req.RequestId, req);
			return req;
		}
			
		protected override void StartSdkImpl()
		{
			_bridge.Ptr.Call("start");
		}

		protected override void AddVerifierImpl (uxIapVerifier verifier)
		{
		}

		protected override bool CanMakePaymentImpl 
		{
			get {
				// Stays false until OnStarted receives a success code, so an earlier purchase is
				// answered with CannotMakePayment.
				return _canMakePayment;
			}
		}

		protected override void RequestProductsDataImpl (uxIapProduct[] products, string[] productIds, bool reset, IapEventHandler callback)
		{
			// Only the ids go to the native side; the products and reset stay with the request for
			// OnProductsDetailsResponse.
			int reqId = _bridge.Ptr.Call<int> ("requestProductsDetails", new object[] { productIds });
			Request req = AddRequest (reqId, callback);
			req.Products = products;
			req.Reset = reset;
		}

		protected override void PurchaseProductImpl (uxIapProduct product, IapEventHandler callback)
		{
			int reqId = -1;
			switch (product.ProductType) 
			{
			case uxIapProductType.Consumable:
				// The second argument is passed as null.
				reqId = _bridge.Ptr.Call<int> ("purchaseConsumable", new object[] { product.Id, null });
				break;
			case uxIapProductType.NotConsumable:
				reqId = _bridge.Ptr.Call<int> ("purchaseNonConsumable", new object[] { product.Id, null });
				break;
			default:
				// Any other product type is answered at once with BadRequestException and
				// registers no request.
				if (callback != null)
					callback (this, new IapEventArgs (IapResultCodes.BadRequestException, 
						string.Format ("Product type {0} is not supported", product.ProductType)));
				return;
			}
			Request req = AddRequest (reqId, callback);
			// The product is kept so the reply can hand it back in args.Products.
			req.Products = new uxIapProduct[]{ product };
		}

		protected override void RestorePurchasesImpl(IapEventHandler callback)
		{
			int reqId = _bridge.Ptr.Call<int> ("requestPurchasedItems", new object[]{});
			AddRequest (reqId, callback);
		}

		#region Native listeners

		private void OnStarted(string msg)
		{
			int code;
			// The message is the start result code as text; only "0" (IAP_OK) enables payments,
			// and unparsable text disables them.
			_canMakePayment = int.TryParse (msg, out code) && code == IAP_OK;
		}

		private void OnProductsDetailsResponse(string msg)
		{	
			JsonNode json = null;
			Request req = null;
			if (!ParseResponse(msg, out json, out req))
				return;
			IapEventArgs args = CreateEventArgs (json);
			args.Products = req.Products;
			// The reset runs before the reply's data is applied and regardless of the result, so
			// after a failure the products are left cleared and OutOfDate.
			if (req.Reset) 
			{
				for (int i = 0; i < req.Products.Length; i++) {
					req.Products [i].Reset ();
				}
			}
			if (args.IsSucceeded) 
			{
				// Параметры возвращаемых объектов: https://developer.android.com/reference/com/android/vending/billing/SkuDetails.html
				JsonArray data = json.GetArray (JSON_KEY_DATA);
				if (data != null) {
					for (int i = 0; i < data.Count; i++) {
						json = data [i];
						string id = (string)json [JSON_KEY_PRODUCT_ID];
						// Entries for ids that were not requested are skipped, and requested
						// products missing from the reply keep the OutOfDate state set before the
						// query.
						uxIapProduct prod = args.FindProduct (id);
						if (prod != null) {
							prod.FormattedPrice = (string)json [JSON_KEY_PRICE];
							prod.State = uxIapProductState.Updated;
						}
					}
				}
			}
			req.callback (this, args);
		}

		private void OnPurchasingResponse(string msg)
		{
			JsonNode json = null;
			Request req = null;
			if (!ParseResponse(msg, out json, out req))
				return;
			IapEventArgs args = CreateEventArgs (json);
			// The callback gets back the product it asked for.
			args.Products = req.Products;
			req.callback (this, args);
		}

		private void OnPurchasedItemsResponse(string msg)
		{
			JsonNode json = null;
			Request req = null;
			if (!ParseResponse(msg, out json, out req))
				return;
			IapEventArgs args = CreateEventArgs (json);
			if (args.IsSucceeded) {
				JsonArray data = json.GetArray (JSON_KEY_DATA);
				if (data != null) {
					List<uxIapProduct> list = new List<uxIapProduct> (data.Count);
					for (int i = 0; i < data.Count; i++) {
						// Each data entry is read as a bare product id; restored items are typed
						// NotConsumable because the id alone carries no type.
						list.Add (new uxIapProduct ((string)data [i], uxIapProductType.NotConsumable));
					}
					// On failure or when data is missing, Products stays null.
					args.Products = list.ToArray ();
				}
			}
			req.callback (this, args);
		}

		#endregion
	}
}
