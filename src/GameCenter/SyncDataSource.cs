namespace uxLib.GameCenter
{
	/// <summary>
	/// Where a value comes from: the game's initial value, the game, or the service.
	/// </summary>
	public enum SyncDataSource
	{
		Init,
		Local,
		Remote
	}
}
