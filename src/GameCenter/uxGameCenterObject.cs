namespace uxLib.GameCenter
{
	/// <summary>
	/// An achievement or leaderboard, known by its id on the service.
	/// </summary>
	public abstract class uxGameCenterObject
	{
		public readonly string Id;

		protected uxGameCenterObject(string id)
		{
			Id = id;
		}

		/// <summary>
		/// True when the local value equals the one last received from the service.
		/// </summary>
		public abstract bool Synchronized { get; }
	}
}
