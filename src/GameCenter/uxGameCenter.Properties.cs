using uxLib.Assemblies;

namespace uxLib.GameCenter
{
	public abstract partial class uxGameCenter
	{
		private const string bridgeName = "uxGameCenter";
		private bool _started;
		private uxGameCenterObjectsCollection<uxAchievement> _achievements = new uxGameCenterObjectsCollection<uxAchievement> ();
		private uxLeaderboardsCollection _leaderboards = new uxLeaderboardsCollection ();

		public static uxGameCenter Instance
		{
			// Always resolves to the Google Play implementation under the bridge name above.
			get { return uxUnityBridgeBehaviourSingleton<uxGameCenter>.GetInstance<uxGameCenter_GP> (bridgeName); }
		}

		public bool IsStarted
		{
			get { return _started; }
		}

		public uxGameCenterObjectsCollection<uxAchievement> Achievements
		{
			get { return _achievements; }
		}

		public uxLeaderboardsCollection Leaderboards
		{
			get { return _leaderboards; }
		}

		public bool IsSupported
		{
			get { return Supported; }
		}

		public bool IsReady
		{
			get { return Ready; }
		}

		public string PlayerNickname
		{
			get { return PlayerNicknameImpl; }
		}

		/// <summary>
		/// Called when a score rises. Once the service is ready the unsynchronized leaderboards are
		/// submitted; until then the change waits for the next SubmitLeaderboards.
		/// </summary>
		internal void OnLeaderboardChanged(uxLeaderboard leaderboard)
		{
			if (Ready)
				SubmitLeaderboards (null);
		}
	}
}
