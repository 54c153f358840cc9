/*
 * Front end for interstitial ads. It tracks whether the SDK has started and forwards ad calls to
 * abstract *Impl methods. Instance requests the uxTapdaq_NA type under the bridge name uxTapdaq.
 */
using System;
using uxLib.Assemblies;

namespace uxLib.Tapdaq
{
	public abstract class uxTapdaq : uxUnityBridgeBehaviourSingleton<uxTapdaq>
	{
		private const string bridgeName = "uxTapdaq";
		private bool _started;

		protected abstract bool SupportedImpl { get; }
		protected abstract void StartImpl();
		protected abstract bool HasInterstitialImpl(string placementTag = null);
		protected abstract void LoadInterstitialImpl(string placementTag = null);
		protected abstract void ShowInterstitialImpl(string placementTag = null);

		public static uxTapdaq Instance
		{
			get { return uxUnityBridgeBehaviourSingleton<uxTapdaq>.GetInstance<uxTapdaq_NA> (bridgeName); }
		}

		public bool Supported
		{
			// Reads through Instance rather than this, so it reports the singleton's support.
			get { return Instance.SupportedImpl; }
		}

		public bool Started
		{
			get { return _started; }
		}

		public void StartSdk()
		{
			if (_started)
				return;
			// An exception from StartImpl is logged and leaves _started false, so a later StartSdk
			// tries again.
			try {
				Instance.StartImpl ();	
				_started = true;
			} catch (Exception e) {
				UnityEngine.Debug.LogException (e);
			}
		}

		internal bool AssertStarted(bool value, bool throwError)
		{
			if (value == _started)
				return true;
			if (throwError) 
			{
				throw new System.InvalidOperationException (_started ?
					"It's not permitted to call this method after SDK has been started" :
					"It's not permitted to call this method before SDK has been started");
			}
			return false;
		}

        // Has interstitial
		public bool HasInterstitial(string placementTag = null)
		{			
			// Before the SDK starts, the ad calls do nothing and HasInterstitial returns false,
			// instead of throwing.
			if (!AssertStarted (true, false))
				return false;
            return HasInterstitialImpl(placementTag);
		}

        // Load interstitial
        public void LoadInterstitial(string placementTag = null)
		{			
			if (!AssertStarted (true, false))
				return;
            LoadInterstitialImpl(placementTag);
		}

        // Show interstitial
        public void ShowInterstitial(string placementTag = null)
		{			
			if (!AssertStarted (true, false))
				return;
            ShowInterstitialImpl(placementTag);     
		}
	}
}
