// Stand-in for Unity's Android player class, through which the Android side answers the C# side.
namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		/// <summary>
		/// Queues the message; UnityEngine.Frame.Run delivers it.
		/// </summary>
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			UnityEngine.Frame.Queue (gameObjectName, methodName, message);
		}
	}
}
