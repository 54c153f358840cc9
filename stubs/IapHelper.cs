// Stand-in for the plug-in's Android class com.uxlib.iap.googleplay.IapHelper, which talks to Google
// Play billing: a billing stand-in that answers unpaid unless a test's own call sets Paid. Not Google
// Play billing.
using System.Collections.Generic;
using com.unity3d.player;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.uxlib.iap.googleplay
{
	public class IapHelper
	{
		private const string GameObjectName = "uxIapManager";
		// The IAP_ result codes of uxIapManager_GP.
		private const int IAP_OK = 0;
		private const int IAP_USER_CANCELED = 1;
		private const int IAP_BILLING_UNAVAILABLE = 3;
		private const int IAP_ITEM_UNAVAILABLE = 4;
		private const int IAP_ITEM_ALREADY_OWNED = 7;

		private static IapHelper _instance = new IapHelper ();
		private Dictionary<string, string> _catalogue = new Dictionary<string, string> ();
		private List<string> _owned = new List<string> ();
		private bool _started;
		private int _lastRequestId;

		/// <summary>
		/// Stand-in only: purchases are paid only while this is set.
		/// </summary>
		public bool Paid;

		public static IapHelper getInstance()
		{
			return _instance;
		}

		/// <summary>
		/// Stand-in only: puts a product and its formatted price into the store's catalogue.
		/// </summary>
		public void AddProduct(string id, string price)
		{
			_catalogue [id] = price;
		}

		public void start()
		{
			_started = true;
			UnityPlayer.UnitySendMessage (GameObjectName, "OnStarted", IAP_OK.ToString ());
		}

		public int requestProductsDetails(string[] ids)
		{
			JArray data = new JArray ();
			foreach (string id in ids)
			{
				if (_catalogue.ContainsKey (id))
					data.Add (new JObject (new JProperty ("productId", id), new JProperty ("price", _catalogue [id])));
			}
			return Send ("OnProductsDetailsResponse", IAP_OK, data);
		}

		public int purchaseConsumable(string id, string payload)
		{
			return Send ("OnPurchasingResponse", Purchase (id, false), null);
		}

		public int purchaseNonConsumable(string id, string payload)
		{
			return Send ("OnPurchasingResponse", Purchase (id, true), null);
		}

		public int requestPurchasedItems()
		{
			return Send ("OnPurchasedItemsResponse", IAP_OK, new JArray (_owned.ToArray ()));
		}

		private int Purchase(string id, bool nonConsumable)
		{
			if (!_started)
				return IAP_BILLING_UNAVAILABLE;
			if (!Paid)
				return IAP_USER_CANCELED;
			if (!_catalogue.ContainsKey (id))
				return IAP_ITEM_UNAVAILABLE;
			if (!nonConsumable)
				return IAP_OK;
			if (_owned.Contains (id))
				return IAP_ITEM_ALREADY_OWNED;
			_owned.Add (id);
			return IAP_OK;
		}

		/// <summary>
		/// Answers with a new request id; before start every answer is IAP_BILLING_UNAVAILABLE.
		/// </summary>
		private int Send(string method, int resultCode, JArray data)
		{
			int requestId = ++_lastRequestId;
			JObject json = new JObject ();
			json ["requestId"] = requestId;
			json ["resultCode"] = _started ? resultCode : IAP_BILLING_UNAVAILABLE;
			if (_started && data != null)
				json ["data"] = data;
			UnityPlayer.UnitySendMessage (GameObjectName, method, json.ToString (Formatting.None));
			return requestId;
		}
	}
}
