/*
 * Platform-neutral front end for achievements and leaderboards. Each public operation checks that
 * the SDK has started, takes its data from the shared Achievements and Leaderboards collections,
 * and passes that data with the caller's callback to an abstract *Impl method supplied by a
 * platform subclass. StartSdk must run first, and it only takes effect when the assembly's game
 * center settings exist and are enabled. Every operation returns the instance, so calls can be
 * chained.
 */
using UnityEngine;
using uxLib.Assemblies;
using System;
using System.Collections.Generic;

namespace uxLib.GameCenter
{
	/// <summary>
	/// The callback receives the manager that ran the request and its result; the NA subclass
	/// invokes it synchronously, while the GP subclass invokes it when the native reply arrives.
	/// </summary>
	public delegate void GameCenterEventHandler(uxGameCenter sender, GameCenterEventArgs e);
		
	public abstract partial class uxGameCenter : uxUnityBridgeBehaviourSingleton<uxGameCenter>
	{
		protected abstract bool Supported { get; }
		protected abstract bool Ready { get; }
		protected abstract string PlayerNicknameImpl { get; }
		protected abstract void LoadAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback);
		protected abstract void SubmitAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback);
		protected abstract void ShowAchievementsImpl(GameCenterEventHandler callback);
		protected abstract void LoadLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback);
		protected abstract void SubmitLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback);
		protected abstract void ShowLeaderboardsImpl(GameCenterEventHandler callback);
		protected abstract void StartSdkImpl();

		#region Native instance cycle

		/// <summary>
		/// Throws unless IsStarted equals started.
		/// </summary>
		private void CheckStarted(bool started)
		{
			if (started != IsStarted)
				throw new System.InvalidOperationException (IsStarted ?
					"Method cannot be called after uxGameCenter is started" :
					"Method cannot be called before uxGameCenter is started");
		}

		public uxGameCenter LoadAchievements(GameCenterEventHandler callback)
		{
			CheckStarted (true);
			// Load passes the whole collection, so remote progress is fetched for every known
			// achievement, not only for changed ones.
			LoadAchievementsImpl (Achievements.Values, callback);
			return this;
		}

		public uxGameCenter SubmitAchievements(GameCenterEventHandler callback)
		{
			CheckStarted (true);
			// Only unsynchronized achievements are sent; when all of them already match their
			// remote values, an empty array is passed to SubmitAchievementsImpl.
			List<uxAchievement> achievements = new List<uxAchievement> (this.Achievements.Count);
			foreach(uxAchievement item in this.Achievements)
			{
				if (!item.Synchronized)
					achievements.Add (item);
			}
			SubmitAchievementsImpl (achievements.ToArray(), callback);
			return this;
		}

		public uxGameCenter ShowAchievements(GameCenterEventHandler callback)
		{			
			CheckStarted (true);
			ShowAchievementsImpl (callback);
			return this;
		}

		public uxGameCenter LoadLeaderboards(GameCenterEventHandler callback)
		{
			CheckStarted (true);
			LoadLeaderboardsImpl (Leaderboards.Values, callback);
			return this;
		}

		public uxGameCenter SubmitLeaderboards(GameCenterEventHandler callback)
		{
			CheckStarted (true);
			// A leaderboard counts as unsynchronized while its local score differs from the last
			// remote score, as defined by uxLeaderboard.Synchronized.
			List<uxLeaderboard> list = new List<uxLeaderboard> (Leaderboards.Count);
			foreach(uxLeaderboard item in Leaderboards)
			{
				if (!item.Synchronized)
					list.Add (item);
			}
			SubmitLeaderboardsImpl (list.ToArray(), callback);
			return this;
		}

		public uxGameCenter ShowLeaderboards(GameCenterEventHandler callback)
		{
			CheckStarted (true);
			ShowLeaderboardsImpl (callback);
			return this;
		}

		/// <summary>
		/// When settings are missing or disabled this returns before StartSdkImpl, so IsStarted
		/// stays false and later calls throw.
		/// </summary>
		public uxGameCenter StartSdk()
		{			
			// Repeat calls after a successful start are no-ops, so StartSdkImpl runs at most once.
			if (IsStarted)
				return this;
			uxGameCenterSettings settings = uxAssembly.Instance.GameCenter;
			if (settings == null || !settings.Enabled)
			{
				UnityEngine.Debug.Log ("uxGameCenter is disabled");
				return this;
			}
			// _started is set only after StartSdkImpl returns; if that call throws, the instance
			// stays unstarted and StartSdk can be called again.
			StartSdkImpl ();
			_started = true;
			return this;
		}

		#endregion
	}
}
