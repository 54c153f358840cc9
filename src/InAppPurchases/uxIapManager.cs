/*
 * Platform-neutral in-app purchase front end. IapEventArgs carries a result code, an optional
 * message and a product list back to callers. uxIapManager checks each call's arguments and timing
 * before delegating to abstract *Impl methods supplied by a platform subclass. AddVerifier must be
 * called before StartSdk, and purchase, restore and product queries after it; CheckStarted
 * enforces this by throwing InvalidOperationException. The instance is a singleton resolved under
 * the bridge name uxIapManager.
 */
using System;
using uxLib.Assemblies;
using UnityEngine;

namespace uxLib.InAppPurchases
{
	public delegate void IapEventHandler(uxIapManager sender, IapEventArgs e);

	public class IapEventArgs : EventArgs
	{
		public readonly IapResultCodes ResultCode;
		public readonly string ResultMessage;
		/// <summary>
		/// Left null by the constructor; the platform implementation fills it with the products the
		/// result concerns.
		/// </summary>
		public uxIapProduct[] Products;

		public IapEventArgs(IapResultCodes result, string message = null)
		{
			ResultCode = result;
			ResultMessage = message;
		}

		public bool IsSucceeded
		{
			get {
				// An already-owned item counts as success, so re-buying a non-consumable is
				// treated like a completed purchase.
				return ResultCode == IapResultCodes.Ok || ResultCode == IapResultCodes.ItemAlreadyOwned;
			}
		}

		public uxIapProduct FindProduct(string id) 
		{
			// Returns the first product whose id matches exactly, or null when none matches or no
			// products are set.
			if (this.Products == null) {
				return null;
			}
			for (int i = 0; i < this.Products.Length; i++) {
				if (this.Products [i].Id == id) {
					return this.Products [i];
				}
			}
			return null;
		}

		public override string ToString ()
		{
			return string.Format("IapEventArgs: ResultCode = {0}, Message = {1}", ResultCode.ToString(), ResultMessage);
		}
	}
		
	public abstract class uxIapManager : uxUnityBridgeBehaviourSingleton<uxIapManager>
	{          
		protected abstract bool CanMakePaymentImpl { get; }
		protected abstract void StartSdkImpl();
		protected abstract void AddVerifierImpl(uxIapVerifier verifier);
		protected abstract void PurchaseProductImpl(uxIapProduct product, IapEventHandler callback);
		protected abstract void RestorePurchasesImpl(IapEventHandler callback);
		protected abstract void RequestProductsDataImpl(uxIapProduct[] products, string[] productIds, bool reset, IapEventHandler callback);

		private const string bridgeName = "uxIapManager";
		private bool _started;

		public static uxIapManager Instance {
			get 
			{
				// Always resolves to the Google Play implementation under the bridge name above.
				return uxUnityBridgeBehaviourSingleton<uxIapManager>.GetInstance<uxIapManager_GP>(bridgeName);
			}
		}

		/// <summary>
		/// Marks each product OutOfDate before a query, so stale prices can be recognized until a
		/// reply updates them; with reset true, their price data is also cleared.
		/// </summary>
		protected static string[] GetProductIdsArray(uxIapProduct[] products, bool reset = false)
		{
			string[] ids = new string[products.Length];

			for (int i = 0; i < products.Length; i++) 
			{
				ids [i] = products [i].Id;
				products [i].State = uxIapProductState.OutOfDate;
				if (reset) {
					products [i].Reset ();
				}
			}
			return ids;
		}

		protected static uxIapProduct[] GetProductsArray(params string[] productIds)
		{
			// Products built from bare ids have type Undefined, so they can be used for price
			// queries but not passed to PurchaseProduct.
			uxIapProduct[] products = new uxIapProduct[productIds.Length];
			for (int i = 0; i < productIds.Length; i++) 
			{
				products [i] = new uxIapProduct (productIds [i], uxIapProductType.Undefined);
			}
			return products;
		}

		public bool IsStarted
		{
			get { return _started; }
		}

		/// <summary>
		/// Returns true when the started state equals value; otherwise it throws, or returns false
		/// when throwError is false.
		/// </summary>
		protected bool CheckStarted(bool value, bool throwError = true)
		{
			if (value == _started)
				return true;
			if (throwError) {
				throw new System.InvalidOperationException (_started ? 
					"It is not permitted to call this method after SDK has been started" :
					"It is not permitted to call this method before SDK has been started"); 
			}
			return false;
		}
			
		public uxIapManager StartSdk()
		{
			if (_started)
				return this;
			uxInAppPurchasesSettings settings = uxAssembly.Instance.InAppPurchases;
			if (settings == null || !settings.Enabled)
			{
				UnityEngine.Debug.Log("uxIapManager is disabled");
			}
			else
			{
				StartSdkImpl ();
			}
			// Unlike the game center, this manager counts as started even when it is disabled, so
			// later calls pass CheckStarted and reach an implementation whose StartSdkImpl never
			// ran.
			_started = true;
			return this;
		}

		public bool CanMakePayment
		{
			get {
				// Returns false before StartSdk instead of throwing.
				return CheckStarted(true, false) && CanMakePaymentImpl;
			}	
		}

		public void AddVerifier(uxIapVerifier verifier)
		{
			CheckStarted (false);
			if (verifier != null)
				AddVerifierImpl (verifier);
		}

		public void RestorePurchases(IapEventHandler callback)
		{
			CheckStarted (true);
			RestorePurchasesImpl (callback);
		}

		public void PurchaseProduct(uxIapProduct product, IapEventHandler callback)
		{
			CheckStarted (true);
			if (product == null)
				throw new NullReferenceException ("uxIapManager.PurchaseProduct: product cannot be null");
			if (callback == null)
				throw new NullReferenceException ("uxIapManager.PurchaseProduct: callback cannot be null");
			if (product.ProductType == uxIapProductType.Undefined)
				throw new System.InvalidOperationException ("uxIapManager.PurchaseProduct: product type is not specified");
			// A refused payment is reported synchronously through the callback and never reaches
			// the implementation.
			if (!CanMakePaymentImpl) {
				callback (this, new IapEventArgs (IapResultCodes.CannotMakePayment));
				return;
			}
			PurchaseProductImpl (product, callback);
		}

		public void PurchaseConsumable(string productId, IapEventHandler callback)
		{
			PurchaseProduct (new uxIapProduct (productId, uxIapProductType.Consumable), callback);
		}

		public void PurchaseNotConsumable(string productId, IapEventHandler callback)
		{
			PurchaseProduct (new uxIapProduct (productId, uxIapProductType.NotConsumable), callback);
		}

		public void RequestProductsData(uxIapProduct[] products, bool reset, IapEventHandler callback)
		{
			CheckStarted (true);
			// reset is not passed to GetProductIdsArray here, so the products are only marked
			// OutOfDate at this point and the reset is left to the implementation.
			RequestProductsDataImpl (products, GetProductIdsArray (products), reset, callback);	
		}

		/// <summary>
		/// Defaults reset to true.
		/// </summary>
		public void RequestProductsData(uxIapProduct[] products, IapEventHandler callback)
		{
			RequestProductsData (products, true, callback);
		}

		public void RequestProductsData(string[] productIds, bool reset, IapEventHandler callback)
		{
			CheckStarted (true);
			RequestProductsDataImpl (GetProductsArray (productIds), productIds, reset, callback);
		}

		public void RequestProductsData(string[] productIds, IapEventHandler callback)
		{
			CheckStarted (true);
			RequestProductsDataImpl (GetProductsArray (productIds), productIds, true, callback);
		}
	}
}
