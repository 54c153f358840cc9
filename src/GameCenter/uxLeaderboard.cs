/*
 * Tracks one leaderboard score as a local value plus the last value received from the service, and
 * reports local changes to the game center.
 */
using System;

namespace uxLib.GameCenter
{
	public class uxLeaderboard : uxGameCenterObject
	{
		private long _local = 0;
		/// <summary>
		/// -1 means no remote score has been received yet, so a new leaderboard is unsynchronized
		/// even at a local score of 0.
		/// </summary>
		private long _remote = -1;

		public uxLeaderboard(string id) : base(id)
		{
		}

		public uxLeaderboard(string id, long score) : base(id)
		{
			Initialize (score);
		}

		public override bool Synchronized 
		{
			get { return _local == _remote; }
		}

		public long Score 
		{
			get { return _local; }
			set { SetScore (SyncDataSource.Local, value); }
		}

		public long RemoteScore
		{
			get { return _remote; }		
		}

		public void Initialize(long score)
		{
			// Starting scores must be set before the SDK starts; after that, only Score or remote
			// updates apply.
			if (uxGameCenter.Instance.IsStarted)
				throw new System.InvalidOperationException (string.Format("Failed to init leaderboard with id '{0}' because GameCenter is already started", Id));
			SetScore (SyncDataSource.Init, score);
		}

		/// <summary>
		/// Scores only rise. A local or init value at or below _local is ignored. A remote value
		/// always replaces _remote but raises _local only when it is higher. Example: with local
		/// 50, a remote 30 leaves local at 50 and Synchronized false, while a remote 80 sets both
		/// to 80. Changes raise OnLeaderboardChanged, except during Init.
		/// </summary>
		internal void SetScore(SyncDataSource source, long value)
		{
			bool changed = false;
			if (source == SyncDataSource.Remote) {
				_remote = value;
				if (_remote > _local) {
					_local = _remote;
					changed = true;
				}
			} else if (value > _local) {
				_local = value;
				changed = true;
			}
			if (source != SyncDataSource.Init && changed)
				uxGameCenter.Instance.OnLeaderboardChanged (this);
		}

		public override string ToString ()
		{
			return string.Format ("uxLeaderboard id={0} localValue={1} remoteValue={2}", Id, _local, _remote);
		}
	}	
}
