/*
 * Carries a game center call's result code and optional message to its callback; IsSucceeded holds
 * only for Ok, so Busy counts as a failure.
 */
using System;

namespace uxLib.GameCenter
{
	/// <summary>
	/// Result of a game center call.
	/// </summary>
	public class GameCenterEventArgs : EventArgs
	{
		public readonly GameCenterResultCodes ResultCode;
		public readonly string ResultMessage;

		public GameCenterEventArgs(GameCenterResultCodes code, string message = null)
		{
			ResultCode = code;
			ResultMessage = message;
		}

		public bool IsSucceeded
		{
			get { return ResultCode == GameCenterResultCodes.Ok; }
		}
	}
}
