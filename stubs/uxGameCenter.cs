// Stand-in for the plug-in's Android class com.uxlib.gamecenter.uxGameCenter, which signs the player
// in to Google Play Games: a sign-in and game-service stand-in that keeps the signed-in player's
// achievement progress and leaderboard scores in memory. Not Google Play Games.
using System;
using System.Collections.Generic;
using com.unity3d.player;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.uxlib.gamecenter
{
	public class uxGameCenter
	{
		private const string GameObjectName = "uxGameCenter";
		private const int RC_OK = 0;
		private const int RC_NOT_CONNECTED = -100;

		private static uxGameCenter _instance = new uxGameCenter ();
		/// <summary>
		/// Achievement and leaderboard ids are distinct, as in Google Play Games, so one map holds both.
		/// </summary>
		private Dictionary<string, long> _values = new Dictionary<string, long> ();
		private bool _connected;
		private int _lastRequestId;

		public static uxGameCenter getInstance()
		{
			return _instance;
		}

		public void start()
		{
			_connected = true;
			UnityPlayer.UnitySendMessage (GameObjectName, "OnServiceConnected", "");
		}

		public bool isConnected()
		{
			return _connected;
		}

		public string getPlayerNickname()
		{
			return _connected ? "Player" : null;
		}

		public void signOut()
		{
			_connected = false;
		}

		/// <summary>
		/// Stand-in only: sets a value held for the player, as if another device had sent it.
		/// </summary>
		public void SetServerValue(string id, long value)
		{
			_values [id] = value;
		}

		public int loadAchievements()
		{
			return Send ("OnAchievementsReceived", new List<string> (_values.Keys));
		}

		public int submitAchievements(string[] ids, int[] values)
		{
			return Submit ("OnAchievementsSubmitted", ids, values);
		}

		public int showAchievements()
		{
			return Send ("OnAchievementsViewClosed", null);
		}

		public int loadLeaderboards(string[] ids)
		{
			return Send ("OnLeaderboardsReceived", new List<string> (ids).FindAll (_values.ContainsKey));
		}

		public int submitLeaderboards(string[] ids, long[] values)
		{
			return Submit ("OnLeaderboardsSubmitted", ids, values);
		}

		public int showLeaderboards()
		{
			return Send ("OnLeaderboardsViewClosed", null);
		}

		/// <summary>
		/// Keeps the higher of the held and the sent value.
		/// </summary>
		private int Submit(string method, string[] ids, Array values)
		{
			for (int i = 0; i < ids.Length && _connected; i++)
			{
				long value = Convert.ToInt64 (values.GetValue (i));
				long held;
				if (!_values.TryGetValue (ids [i], out held) || value > held)
					_values [ids [i]] = value;
			}
			return Send (method, new List<string> (ids));
		}

		/// <summary>
		/// Answers with a new request id and, when signed in, the values held for the ids given.
		/// </summary>
		private int Send(string method, List<string> ids)
		{
			int requestId = ++_lastRequestId;
			JObject json = new JObject ();
			json ["rId"] = requestId;
			json ["rc"] = _connected ? RC_OK : RC_NOT_CONNECTED;
			if (_connected && ids != null)
			{
				JArray data = new JArray ();
				foreach (string id in ids)
					data.Add (new JObject (new JProperty ("oId", id), new JProperty ("oVal", _values [id])));
				json ["data"] = data;
			}
			UnityPlayer.UnitySendMessage (GameObjectName, method, json.ToString (Formatting.None));
			return requestId;
		}
	}
}
