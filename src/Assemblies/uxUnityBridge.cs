using UnityEngine;

namespace uxLib.Assemblies
{
	/// <summary>
	/// Holds the native (Android) object that a C# wrapper talks to.
	/// </summary>
	public class uxUnityBridge
	{
		private AndroidJavaObject _ptr;

		public AndroidJavaObject Ptr
		{
			get { return _ptr; }
			set { _ptr = value; }
		}

		public bool IsNull
		{
			get { return _ptr == null; }
		}
	}
}
