using UnityEngine;

namespace uxLib.Assemblies
{
	/// <summary>
	/// One component a module, on a GameObject whose name is the one that the native side sends
	/// its messages to.
	/// </summary>
	public abstract class uxUnityBridgeBehaviourSingleton<T> : MonoBehaviour where T : uxUnityBridgeBehaviourSingleton<T>
	{
		private static T _instance;

		protected uxUnityBridge _bridge = new uxUnityBridge ();

		protected abstract void CreateNativeInstance();
		protected abstract void DestroyNativeInstance();

		/// <summary>
		/// The first call creates the GameObject and the TImpl component; later calls return it.
		/// </summary>
		public static T GetInstance<TImpl>(string bridgeName) where TImpl : T, new()
		{
			if (_instance == null)
			{
				TImpl instance = new GameObject (bridgeName).AddComponent<TImpl> ();
				instance.CreateNativeInstance ();
				_instance = instance;
			}
			return _instance;
		}
	}
}
