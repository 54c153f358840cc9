/*
 * Runs three module demos in turn, as a game would. Each module's settings are filled in
 * uxAssembly before StartSdk is called. Frame.Run then drives the engine, so answers queued by the
 * native side reach the callbacks. A queued answer reaches its callback only in a later Frame.Run,
 * never inside the call that caused it. The two Print overloads build those callbacks and capture
 * the call's name for the printed label.
 */
using System;
using com.uxlib.iap.googleplay;
using UnityEngine;
using uxLib.Assemblies;
using uxLib.GameCenter;
using uxLib.InAppPurchases;
using uxLib.Tapdaq;

namespace uxLib.Example
{
	/// <summary>
	/// The host's part, as a game does it: sets the modules' settings, starts each module, runs the
	/// engine's frames and prints what each call gives back.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			RunTapdaq ();
			RunGameCenter ();
			RunInAppPurchases ();
		}

		private static void RunTapdaq()
		{
			uxTapdaq tapdaq = uxTapdaq.Instance;
			// Asked before StartSdk, so it can be compared with the answer printed after it.
			Console.WriteLine ("Tapdaq: HasInterstitial before start = {0}", tapdaq.HasInterstitial ());
			tapdaq.StartSdk ();
			Console.WriteLine ("Tapdaq: Started = {0}, Supported = {1}, HasInterstitial = {2}", tapdaq.Started, tapdaq.Supported, tapdaq.HasInterstitial ());
			tapdaq.LoadInterstitial ();
			tapdaq.ShowInterstitial ();
			Console.WriteLine ("Tapdaq: LoadInterstitial and ShowInterstitial called");
		}

		/// <summary>
		/// Builds a callback that prints the captured call name and the result code, so each call
		/// prints under its own label.
		/// </summary>
		private static GameCenterEventHandler Print(string call)
		{
			return delegate (uxGameCenter sender, GameCenterEventArgs e) {
				Console.WriteLine ("GameCenter: {0} -> {1}", call, e.ResultCode);
			};
		}

		private static void PrintObjects(uxGameCenter gameCenter)
		{
			foreach (uxAchievement achievement in gameCenter.Achievements)
				Console.WriteLine ("GameCenter: uxAchievement id={0} localValue={1} synchronized={2}", achievement.Id, achievement.LocalValue, achievement.Synchronized);
			foreach (uxLeaderboard leaderboard in gameCenter.Leaderboards)
				Console.WriteLine ("GameCenter: {0}", leaderboard);
		}

		private static void RunGameCenter()
		{
			uxGameCenter gameCenter = uxGameCenter.Instance;
			gameCenter.Achievements.Add (new uxAchievement ("achievement.first_win"));
			gameCenter.Achievements.Add (new uxAchievement ("achievement.collector"));
			// A leaderboard can take an initial score only before start; the tests show this
			// constructor throwing InvalidOperationException afterwards.
			gameCenter.Leaderboards.Add (new uxLeaderboard ("leaderboard.high_score", 1200));
			gameCenter.Leaderboards.Add (new uxLeaderboard ("leaderboard.distance"));
			// Called before StartSdk, where the load is expected to throw
			// InvalidOperationException; the catch prints its message.
			try {
				gameCenter.LoadAchievements (Print ("LoadAchievements"));
			} catch (InvalidOperationException e) {
				Console.WriteLine ("GameCenter: LoadAchievements before StartSdk throws: {0}", e.Message);
			}

			// The settings must be present and Enabled before StartSdk, or the module is not
			// started.
			uxAssembly.Instance.GameCenter = new uxGameCenterSettings ();
			uxAssembly.Instance.GameCenter.Enabled = true;
			gameCenter.StartSdk ();
			for (int i = 0; i < 10 && !gameCenter.IsReady; i++)
				Frame.Run ();
			Console.WriteLine ("GameCenter: IsStarted = {0}, IsReady = {1}, PlayerNickname = {2}", gameCenter.IsStarted, gameCenter.IsReady, gameCenter.PlayerNickname);

			// Find gives null for an id that was not registered, so only the ids added above work.
			// Progress only rises: from local 0, setting 100 keeps 100, and a later 60 would still
			// leave 100.
			gameCenter.Achievements.Find ("achievement.first_win").LocalValue = 100;
			gameCenter.Achievements.Find ("achievement.collector").LocalValue = 40;
			// Raising a score while the service is ready makes the game center submit the
			// leaderboards on its own, as the tests show.
			gameCenter.Leaderboards.SetScore ("leaderboard.distance", 2500);
			// Only unsynchronized objects are sent, here both achievements, since their remote
			// value is still -1; the answers set their remote values in the frame below.
			gameCenter.SubmitAchievements (Print ("SubmitAchievements"));
			gameCenter.SubmitLeaderboards (Print ("SubmitLeaderboards"));
			Frame.Run ();
			// The load reads back the values now held for the player and sets each remote value;
			// an achievement is synchronized when that equals its local value.
			gameCenter.LoadAchievements (Print ("LoadAchievements"));
			gameCenter.LoadLeaderboards (Print ("LoadLeaderboards"));
			Frame.Run ();
			PrintObjects (gameCenter);

			// A view answers only when it closes, in the next frame; showing another view before
			// then would answer Busy, so a frame runs between the two.
			gameCenter.ShowAchievements (Print ("ShowAchievements, view closed"));
			Frame.Run ();
			gameCenter.ShowLeaderboards (Print ("ShowLeaderboards, view closed"));
			Frame.Run ();

			((uxGameCenter_GP)gameCenter).SignOut ();
			// Signed out, the service answers not connected, which reaches the callback as
			// NotAuthenticatedException.
			gameCenter.LoadLeaderboards (Print ("LoadLeaderboards after SignOut"));
			Frame.Run ();
		}

		/// <summary>
		/// Like the game center Print, but when products is true it also lists the answer's
		/// products and their states, skipping an answer that has none.
		/// </summary>
		private static IapEventHandler Print(string call, bool products)
		{
			return delegate (uxIapManager sender, IapEventArgs e) {
				Console.WriteLine ("IAP: {0} -> {1}", call, e.ResultCode);
				if (products && e.Products != null) {
					Console.WriteLine ("IAP: {0} product(s)", e.Products.Length);
					foreach (uxIapProduct product in e.Products)
						Console.WriteLine ("IAP: {0}, State = {1}", product, product.State);
				}
			};
		}

		private static void RunInAppPurchases()
		{
			// The host fills the store's catalogue; nothing is ever paid here.
			IapHelper.getInstance ().AddProduct ("coins.100", "$0.99");
			IapHelper.getInstance ().AddProduct ("remove_ads", "$2.99");

			uxIapManager iap = uxIapManager.Instance;
			uxAssembly.Instance.InAppPurchases = new uxInAppPurchasesSettings ();
			uxAssembly.Instance.InAppPurchases.Enabled = true;
			iap.StartSdk ();
			// One frame delivers the store's start answer, and CanMakePayment reflects it only
			// after that.
			Frame.Run ();
			Console.WriteLine ("IAP: CanMakePayment = {0}", iap.CanMakePayment);

			// unknown.product is not in the catalogue, so the store's answer leaves it out and it
			// is not marked Updated.
			uxIapProduct[] products = new uxIapProduct[] {
				new uxIapProduct ("coins.100", uxIapProductType.Consumable),
				new uxIapProduct ("remove_ads", uxIapProductType.NotConsumable),
				new uxIapProduct ("unknown.product", uxIapProductType.Consumable)
			};
			iap.RequestProductsData (products, Print ("RequestProductsData", true));
			Frame.Run ();

			iap.PurchaseConsumable ("coins.100", Print ("PurchaseConsumable coins.100", false));
			Frame.Run ();
			// Nothing non-consumable was bought, so the store's list of owned items is empty.
			iap.RestorePurchases (Print ("RestorePurchases", true));
			Frame.Run ();
			// A product of Undefined type cannot be purchased and throws
			// InvalidOperationException.
			try {
				iap.PurchaseProduct (new uxIapProduct ("coins.100", uxIapProductType.Undefined), Print ("PurchaseProduct", false));
			} catch (InvalidOperationException e) {
				Console.WriteLine ("IAP: PurchaseProduct with an Undefined type throws: {0}", e.Message);
			}
		}
	}
}
