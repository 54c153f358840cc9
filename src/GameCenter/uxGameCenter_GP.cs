/*
 * Android implementation that forwards game center operations to a native Java singleton and
 * matches its asynchronous JSON replies back to the callers. A load or submit call gets an integer
 * request id from the native side and stores its callback in _requests under that id. The matching
 * On... handler then parses the reply, removes the entry, applies any returned values to the
 * shared collections with Remote as the source, and invokes the callback. Opening a view is
 * tracked separately through the single _showViewCallback slot, which the achievements and
 * leaderboards views share. Readiness is refreshed from the native side when the service connects.
 */
using System.Collections.Generic;
using NiceJson;
using uxLib.Assemblies;
using UnityEngine;

namespace uxLib.GameCenter
{	 
	public class uxGameCenter_GP : uxGameCenter
	{
		/// <summary>
		/// Pairs a native request id with the callback to run when that request's reply arrives.
		/// </summary>
		private class Request
		{
			public int RequestId;
			public GameCenterEventHandler Callback;
		}

		private const string JSON_REQUEST_ID_KEY = "rId";
		private const string JSON_DATA_KEY = "data";
		private const string JSON_OBJECT_ID_KEY = "oId";
		private const string JSON_OBJECT_VALUE_KEY = "oVal";
		private const string JSON_TIMESTAMP_KEY = "ts";
		private const string JSON_RANK_KEY = "rank";
		private const string JSON_RESULT_CODE_KEY = "rc";

		/// <summary>
		/// Result codes as carried in the rc field; GetResultCode maps them to
		/// GameCenterResultCodes.
		/// </summary>
		private const int JSON_RESULT_CODE_OK = 0;
		private const int JSON_RESULT_CODE_FAILED = 1;
		private const int JSON_RESULT_CODE_BUSY = 2;
		private const int JSON_RESULT_CODE_NOT_CONNECTED = -100;
		private const int JSON_RESULT_CODE_INTERNAL_EXCEPTION = -101;

		/// <summary>
		/// Pending load and submit requests, keyed by native request id; an entry is removed only
		/// by ParseResponse, so a reply that never arrives leaves its entry in place.
		/// </summary>
		private Dictionary<int, Request> _requests = new Dictionary<int, Request>();
		/// <summary>
		/// Callback of the achievements or leaderboards view that is currently open; while it is
		/// non-null, a second Show call is answered with Busy.
		/// </summary>
		private GameCenterEventHandler _showViewCallback;

		private bool _connected;

		#region Native instance cycle

		protected override void CreateNativeInstance()
		{
			using (AndroidJavaClass nativeClass = new AndroidJavaClass("com.uxlib.gamecenter.uxGameCenter"))
			{
				// The native object is obtained from the static getInstance method, and the
				// AndroidJavaClass handle is disposed right after.
				_bridge.Ptr = nativeClass.CallStatic<AndroidJavaObject>("getInstance");
			}
		}

		protected override void DestroyNativeInstance()
		{
			_bridge.Ptr = null;
		}

		#endregion               		

		#region Base methods

		/// <summary>
		/// Unlisted codes, including JSON_RESULT_CODE_INTERNAL_EXCEPTION (-101), fall through to
		/// UnknownException; for example, 2 becomes InvalidStateException and -100 becomes
		/// NotAuthenticatedException.
		/// </summary>
		private GameCenterResultCodes GetResultCode(int nativeResultCode)
		{
			switch (nativeResultCode) {
			case JSON_RESULT_CODE_OK:
				return GameCenterResultCodes.Ok;
			case JSON_RESULT_CODE_BUSY:
				return GameCenterResultCodes.InvalidStateException;
			case JSON_RESULT_CODE_NOT_CONNECTED:
				return GameCenterResultCodes.NotAuthenticatedException;
			case JSON_RESULT_CODE_FAILED:
				return GameCenterResultCodes.Failed;
			}
			return GameCenterResultCodes.UnknownException;
		}

		private GameCenterEventArgs CreateEventArgs(JsonNode json)
		{
			// A null json gives UnknownException, while a reply without rc defaults to FAILED and
			// so gives Failed; the args never carry message text.
			GameCenterResultCodes code = GameCenterResultCodes.UnknownException;
			if (json != null) {
				code = GetResultCode (json.GetInt (JSON_RESULT_CODE_KEY, JSON_RESULT_CODE_FAILED));
			}
			return new GameCenterEventArgs (code, null);
		}

		#endregion

		#region Properties

		protected override void StartSdkImpl ()
		{
			_bridge.Ptr.Call ("start");
		}

		protected override bool Supported {
			get {
				return true;
			}
		}

		protected override bool Ready {
			get {
				// Stays false until OnServiceConnected has queried the native connection state.
				return _connected;
			}
		}

		protected override string PlayerNicknameImpl 
		{
			get {
				return _bridge.Ptr.Call<string> ("getPlayerNickname");
			}
		}

		public void SignOut()
		{
			// Does nothing when the native bridge has not been created or has been released.
			if (_bridge != null && !_bridge.IsNull)
				_bridge.Ptr.Call ("signOut");
		}

		#endregion

		#region Achievements

		protected override void LoadAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback)
		{
			// The achievements array is not forwarded; UpdateAchievements ignores any returned id
			// that Achievements does not contain.
			int reqId = _bridge.Ptr.Call<int> ("loadAchievements");
			AddRequest (reqId, callback);
		}

		protected override void SubmitAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback)
		{
			// Ids and local values are sent as two parallel arrays, with index i describing
			// achievements[i].
			int count = achievements.Length;
			string[] ids = new string[count];
			int[] values = new int[count];
			for (int i = 0; i < count; i++) 
			{
				ids [i] = achievements [i].Id;
				values [i] = achievements [i].LocalValue;
			}
			int reqId = _bridge.Ptr.Call<int>("submitAchievements", new object[] { ids, values });
			AddRequest (reqId, callback);
		}

		protected override void ShowAchievementsImpl(GameCenterEventHandler callback)
		{
			// Only one view may be pending; a second request gets Busy immediately and leaves the
			// first view's callback in place.
			if (_showViewCallback != null) {
				if (callback != null)
					callback (this, new GameCenterEventArgs (GameCenterResultCodes.Busy, null));
				return;
			}
			_showViewCallback = callback; 
			_bridge.Ptr.Call<int> ("showAchievements");
		}

		private void OnAchievementsReceived (string msg)
		{
			UpdateAchievements (msg);
		}   

		private void OnAchievementsSubmitted (string msg)
		{			
			UpdateAchievements (msg);
		} 

		/// <summary>
		/// Handles both load and submit replies, since both carry remote progress. A reply whose
		/// rId is missing or unknown is dropped without calling anyone. Example: a reply with rc 0
		/// and data [{oId:"a",oVal:3}] calls SetProgress(Remote, 3) on achievement a, and the
		/// callback then receives Ok.
		/// </summary>
		private void UpdateAchievements(string msg)
		{
			JsonNode json;
			Request req;
			if (!ParseResponse (msg, out json, out req))
				return;
			GameCenterEventArgs args = CreateEventArgs (json);
			JsonArray data = json.GetArray (JSON_DATA_KEY);
			// Values are applied only when the result succeeded; a failed reply still delivers its
			// code to the callback.
			if (args.IsSucceeded && data != null) 
			{			
				for (int i = 0; i < data.Count; i++) {
					string id = (string)data[i][JSON_OBJECT_ID_KEY];
					int val = (int)data[i][JSON_OBJECT_VALUE_KEY];
					uxAchievement obj = Achievements.Find (id);
					if (obj != null) {
                        obj.SetProgress(SyncDataSource.Remote, val);
					}
				}
			}
			if (req.Callback != null)
				req.Callback (this, args);
		}

		private void OnAchievementsViewClosed (string msg)
		{
			// A view-closed message that arrives with no pending Show call is ignored.
			if (_showViewCallback == null)
				return;
			JsonNode json;
			Request req;
			// Show calls register no request, so the return value is not used here; ParseResponse
			// still parses a non-empty msg into json, which lets the view's result code reach the
			// callback, while an empty msg yields UnknownException.
			ParseResponse (msg, out json, out req);
			if (_showViewCallback != null)
			{
				// The slot is cleared before the callback runs, so the callback itself can open
				// another view.
				GameCenterEventHandler cb = _showViewCallback;
				_showViewCallback = null;
				cb (this, CreateEventArgs (json));
			}
		}

		#endregion

		#region Leaderboards

		protected override void LoadLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback)
		{
			// Only ids are sent; the reply updates Leaderboards through UpdateLeaderboards.
			int count = leaderboards.Length;
			string[] ids = new string[count];
			for (int i = 0; i < count; i++) {
				ids [i] = leaderboards [i].Id;
			}
			int reqId = _bridge.Ptr.Call<int> ("loadLeaderboards", new object[] { ids });
			AddRequest (reqId, callback);
		}

		protected override void SubmitLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback)
		{
			int count = leaderboards.Length;
			string[] ids = new string[count];
			// Scores are sent as a long array parallel to the ids.
			long[] values = new long[count];
			for (int i = 0; i < count; i++) 
			{
				ids [i] = leaderboards [i].Id;
				values [i] = leaderboards [i].Score;
			}
			int reqId = _bridge.Ptr.Call<int>("submitLeaderboards", new object[] { ids, values });
			AddRequest (reqId, callback);
		}

		protected override void ShowLeaderboardsImpl(GameCenterEventHandler callback)
		{
			if (_showViewCallback != null) {
				if (callback != null)
					callback (this, new GameCenterEventArgs (GameCenterResultCodes.Busy, null));
				return;
			}
			_showViewCallback = callback; 
			_bridge.Ptr.Call<int> ("showLeaderboards");
		}

		private void OnLeaderboardsReceived (string msg)
		{
			UpdateLeaderboards (msg);
		}   

		private void OnLeaderboardsSubmitted (string msg)
		{			
			UpdateLeaderboards (msg);
		} 

		private void UpdateLeaderboards(string msg)
		{
			JsonNode json;
			Request req;
			if (!ParseResponse (msg, out json, out req))
				return;
			GameCenterEventArgs args = CreateEventArgs (json);
			JsonArray data = json.GetArray (JSON_DATA_KEY);
			if (args.IsSucceeded && data != null) 
			{			
				for (int i = 0; i < data.Count; i++) {
					string id = (string)data[i][JSON_OBJECT_ID_KEY];
					// Leaderboard values are read as long, whereas achievement values are read as
					// int.
					long val = (long)data[i][JSON_OBJECT_VALUE_KEY];
					uxLeaderboard obj = Leaderboards.Find (id);
					if (obj != null) {
                        obj.SetScore(SyncDataSource.Remote, val);
					}
				}
			}
			if (req.Callback != null)
				req.Callback (this, args);
		}

		private void OnLeaderboardsViewClosed (string msg)
		{
			if (_showViewCallback == null)
				return;
			JsonNode json;
			Request req;
			ParseResponse (msg, out json, out req);
			if (_showViewCallback != null)
			{
				GameCenterEventHandler cb = _showViewCallback;
				_showViewCallback = null;
				cb (this, CreateEventArgs (json));
			}
		}

		#endregion

		/// <summary>
		/// Returns true only for a non-empty msg whose rId (default -1) names a pending request,
		/// and it removes that request so a second reply with the same id is ignored. json is set
		/// whenever msg is non-empty, even when the method returns false.
		/// </summary>
		private bool ParseResponse(string msg, out JsonNode json, out Request req)
		{
			req = null;
			json = null;
			if (string.IsNullOrEmpty (msg))
				return false;
			json = JsonNode.ParseJsonString (msg);
			int requestId = json.GetInt (JSON_REQUEST_ID_KEY, -1);
			if (requestId >= 0 && _requests.TryGetValue (requestId, out req)) {
				_requests.Remove (requestId);
				return true;
			}
			return false;
		}

		private Request AddRequest(int reqId, GameCenterEventHandler callback)
		{
			Request req = new Request ();
			req.RequestId = reqId;
			req.Callback = callback;
			// Dictionary.Add throws ArgumentException if the native side returns an id that is
			// still pending.
			_requests.Add (req.RequestId, req);
			return req;
		}

		private void OnServiceConnected (string msg)
		{
			// The connection state is read from the native object, so the content of msg does not
			// matter.
			_connected = _bridge.Ptr.Call<bool> ("isConnected");
		}
	}
}
