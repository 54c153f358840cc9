/*
 * Ad variant with no native SDK. It reports itself as unsupported, starts without doing any work
 * so StartSdk marks it started, never has an interstitial, and ignores load and show requests.
 */
using uxLib.Assemblies;

namespace uxLib.Tapdaq
{
	internal class uxTapdaq_NA : uxTapdaq
	{
		#region Native instance cycle

		protected override void CreateNativeInstance()
		{
		}

		protected override void DestroyNativeInstance()
		{
		}

		#endregion

		protected override bool SupportedImpl {
			get {
				return false;
			}
		}

		protected override void StartImpl ()
		{			
		}

		protected override bool HasInterstitialImpl (string placementTag = null)
		{
			return false;
		}

		protected override void LoadInterstitialImpl (string placementTag = null)
		{			
		}

		protected override void ShowInterstitialImpl (string placementTag = null)
		{			
		}
	}
}
