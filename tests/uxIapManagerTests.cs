using System;
using com.unity3d.player;
using com.uxlib.iap.googleplay;
using UnityEngine;
using Xunit;
using uxLib.Assemblies;
using uxLib.InAppPurchases;

namespace uxLib.Tests
{
	public class uxIapManagerTests
	{
		private IapEventArgs _result;

		private void Remember(uxIapManager sender, IapEventArgs e)
		{
			_result = e;
		}

		private static uxIapManager Start()
		{
			uxAssembly.Instance.InAppPurchases = new uxInAppPurchasesSettings ();
			uxAssembly.Instance.InAppPurchases.Enabled = true;
			uxIapManager.Instance.StartSdk ();
			Frame.Run ();
			return uxIapManager.Instance;
		}

		[Fact]
		public void StartSdk_AllowsPaymentAfterAFrame_AndAStartMessageThatIsNoNumberDisallowsIt()
		{
			uxIapManager iap = Start ();
			Assert.True (iap.CanMakePayment);
			// Sent straight to the manager's GameObject: a start result that is not a number
			// disallows payment, and 0, the OK code, allows it again.
			UnityPlayer.UnitySendMessage ("uxIapManager", "OnStarted", "unavailable");
			Frame.Run ();
			Assert.False (iap.CanMakePayment);
			UnityPlayer.UnitySendMessage ("uxIapManager", "OnStarted", "0");
			Frame.Run ();
			Assert.True (iap.CanMakePayment);
		}

		[Fact]
		public void RequestProductsData_SetsPrices_AndResetClearsAPriceNoLongerAnswered()
		{
			uxIapManager iap = Start ();
			IapHelper.getInstance ().AddProduct ("data.known", "$1.99");
			uxIapProduct known = new uxIapProduct ("data.known", uxIapProductType.Consumable);
			uxIapProduct unknown = new uxIapProduct ("data.unknown", uxIapProductType.Consumable);
			// This price must be cleared: the store does not know data.unknown, and passing true
			// resets what the answer leaves out.
			unknown.FormattedPrice = "$9.99";
			iap.RequestProductsData (new uxIapProduct[] { known, unknown }, true, Remember);
			Frame.Run ();
			Assert.Equal (IapResultCodes.Ok, _result.ResultCode);
			Assert.Equal (uxIapProductState.Updated, known.State);
			Assert.Equal ("$1.99", known.FormattedPrice);
			Assert.Equal (uxIapProductState.OutOfDate, unknown.State);
			Assert.Null (unknown.FormattedPrice);
		}

		[Fact]
		public void Purchase_Unpaid_AnswersCancelled()
		{
			uxIapManager iap = Start ();
			IapHelper.getInstance ().AddProduct ("unpaid.coins", "$0.99");
			iap.PurchaseConsumable ("unpaid.coins", Remember);
			Frame.Run ();
			Assert.Equal (IapResultCodes.Cancelled, _result.ResultCode);
		}

		[Fact]
		public void Purchase_PaidNonConsumableTwice_IsOwned_AndRestoredAsNotConsumable()
		{
			uxIapManager iap = Start ();
			IapHelper.getInstance ().AddProduct ("paid.no_ads", "$2.99");
			IapHelper.getInstance ().Paid = true;
			try {
				iap.PurchaseNotConsumable ("paid.no_ads", Remember);
				Frame.Run ();
				Assert.Equal (IapResultCodes.Ok, _result.ResultCode);
				iap.PurchaseNotConsumable ("paid.no_ads", Remember);
				Frame.Run ();
				Assert.Equal (IapResultCodes.ItemAlreadyOwned, _result.ResultCode);
				// ItemAlreadyOwned still counts as success.
				Assert.True (_result.IsSucceeded);
			} finally {
				IapHelper.getInstance ().Paid = false;
			}
			iap.RestorePurchases (Remember);
			Frame.Run ();
			Assert.Equal (uxIapProductType.NotConsumable, _result.FindProduct ("paid.no_ads").ProductType);
		}

		[Fact]
		public void PurchaseProduct_ThrowsForAnUndefinedTypeAndANullCallback()
		{
			uxIapManager iap = Start ();
			Assert.Throws<InvalidOperationException> (delegate { iap.PurchaseProduct (new uxIapProduct ("throws.any", uxIapProductType.Undefined), Remember); });
			// A null callback ends in NullReferenceException.
			Assert.Throws<NullReferenceException> (delegate { iap.PurchaseConsumable ("throws.any", null); });
		}

		[Fact]
		public void AddVerifier_AfterStart_Throws()
		{
			uxIapManager iap = Start ();
			// Verifiers can be added only before StartSdk.
			Assert.Throws<InvalidOperationException> (delegate { iap.AddVerifier (new uxIapLocalVerifier ()); });
		}
	}
}
