/*
 * Game center for platforms without a native SDK. It has no native object, reports itself as
 * unsupported and not ready, and returns an empty nickname. Every achievement and leaderboard
 * request is answered at once by invoking the callback synchronously with NotSupported.
 */
using uxLib.Assemblies;

namespace uxLib.GameCenter
{
	internal class uxGameCenter_NA : uxGameCenter
	{
		#region Native instance cycle

		protected override void CreateNativeInstance()
		{
		}

		protected override void DestroyNativeInstance()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Because this does nothing, uxGameCenter.StartSdk can still mark the instance as started
		/// when settings are enabled, so later calls reach these stubs instead of throwing.
		/// </summary>
		protected override void StartSdkImpl ()
		{			
		}

		protected override bool Supported {
			get {
				return false;
			}
		}

		protected override bool Ready {
			get {
				return false;
			}
		}

		protected override string PlayerNicknameImpl 
		{
			get {
				return string.Empty;
			}
		}

		#endregion

		#region Achievements
			
		/// <summary>
		/// The callback runs before LoadAchievements returns, and a null callback is skipped.
		/// </summary>
		protected override void LoadAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback)
		{
			if (callback != null)
				callback (this, new GameCenterEventArgs (GameCenterResultCodes.NotSupported));
		}

		protected override void SubmitAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback)
		{			
			if (callback != null)				
				callback (this, new GameCenterEventArgs (GameCenterResultCodes.NotSupported));
		}

		protected override void ShowAchievementsImpl(GameCenterEventHandler callback)
		{			
			if (callback != null)
				callback (this, new GameCenterEventArgs (GameCenterResultCodes.NotSupported));
		}

		#endregion

		#region Leaderboards

		protected override void LoadLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback)
		{			
			if (callback != null)
				callback (this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported));
		}

		protected override void SubmitLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback)
		{			
			if (callback != null)
				callback (this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported));
		}

		protected override void ShowLeaderboardsImpl(GameCenterEventHandler callback)
		{			
			if (callback != null)
				callback (this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported));
		}
		#endregion
	}
}
