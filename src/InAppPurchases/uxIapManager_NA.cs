/*
 * IAP manager for platforms without a store. It reports payments as possible, then answers every
 * purchase, query and restore with NotSupported after a random delay of 1 to 5 seconds. The delay
 * runs as a coroutine, so the callback arrives on a later frame rather than synchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using uxLib.Assemblies;

namespace uxLib.InAppPurchases
{
	internal class uxIapManager_NA : uxIapManager
	{
		protected override void CreateNativeInstance()
		{
		}

		protected override void DestroyNativeInstance()
		{
		}
		
		protected override void StartSdkImpl()
		{
		}

		protected override bool CanMakePaymentImpl {
			get {
				return true;
			}
		}

		protected override void AddVerifierImpl (uxIapVerifier verifier)
		{
		}

		protected override void PurchaseProductImpl (uxIapProduct product, IapEventHandler callback)
		{
			ReturnResult (callback, product);
		}

		protected override void RequestProductsDataImpl (uxIapProduct[] products, string[] productIds, bool reset, IapEventHandler callback)
		{
			ReturnResult (callback, products);
		}

		protected override void RestorePurchasesImpl(IapEventHandler callback)
		{
			// The null literal becomes the params array itself, so a restore reply carries null
			// Products rather than an empty array.
			ReturnResult (callback, null);
		}

		private void ReturnResult(IapEventHandler callback, params uxIapProduct[] products)
		{
			IapEventArgs args = new IapEventArgs(IapResultCodes.NotSupported);
			args.Products = products;
			StartCoroutine(ReturnResultRoutine(UnityEngine.Random.Range(1f, 5f), callback, args));
		}

		IEnumerator ReturnResultRoutine(float delay, IapEventHandler callback, IapEventArgs args)
		{
			yield return new UnityEngine.WaitForSeconds(delay);
			callback(this, args);
		}
	}		
}
