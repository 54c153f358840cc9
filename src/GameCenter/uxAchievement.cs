namespace uxLib.GameCenter
{
	/// <summary>
	/// Progress only increases: a lower local or remote value never lowers the local progress. A
	/// remote value of -1 means not yet fetched, so Synchronized is false until then.
	/// </summary>
	public class uxAchievement : uxGameCenterObject
	{
		private int _local = 0;
		private int _remote = -1;

		public uxAchievement(string id) : base(id)
		{
		}

		public override bool Synchronized
		{
			get { return _local == _remote; }
		}

		public int LocalValue
		{
			get { return _local; }
			set { SetProgress (SyncDataSource.Local, value); }
		}

		internal void SetProgress(SyncDataSource source, int value)
		{
			// The remote value is always stored, even when lower, so Synchronized reflects what
			// the server holds.
			if (source == SyncDataSource.Remote)
				_remote = value;
			if (value > _local)
				_local = value;
		}
	}
}
