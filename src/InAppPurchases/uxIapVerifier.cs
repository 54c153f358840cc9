/*
 * Abstract base for purchase verifiers with a native create and destroy cycle, plus local and
 * store variants whose cycle methods do nothing; uxIapManager.AddVerifier accepts a verifier only
 * before the SDK starts.
 */
using uxLib.Assemblies;
using uxLib.GameCenter;

namespace uxLib.InAppPurchases
{
	public abstract class uxIapVerifier : uxUnityBridge
	{
		protected internal abstract void CreateNativeInstance();
		protected internal abstract void DestroyNativeInstance();

		protected uxIapVerifier()
		{
		}			
	}
		
	public class uxIapLocalVerifier : uxIapVerifier 
	{		
		#region Native instance cycle

		protected internal override void CreateNativeInstance()
		{
		}

		protected internal override void DestroyNativeInstance()
		{
		}

		#endregion
	}

	public class uxIapStoreVerifier : uxIapVerifier 	
	{
		#region Native instance cycle

		protected internal override void CreateNativeInstance()
		{
		}

		protected internal override void DestroyNativeInstance()
		{
		}

		#endregion
	}
}
