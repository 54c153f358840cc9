/*
 * Outcomes reported by game center calls; only Ok counts as success.
 */
namespace uxLib.GameCenter
{
	public enum GameCenterResultCodes
	{
		Ok,
		Failed,
		Busy,
		NotSupported,
		InvalidStateException,
		NotAuthenticatedException,
		UnknownException
	}
}
