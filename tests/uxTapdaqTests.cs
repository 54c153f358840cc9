using Xunit;
using uxLib.Tapdaq;

// The library's singletons and the stand-ins are process-wide: one collection, run in turn.
[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, DisableTestParallelization = true)]

namespace uxLib.Tests
{
	public class uxTapdaqTests
	{
		[Fact]
		public void StartSdk_StartsWithoutSupportOrInterstitial()
		{
			uxTapdaq tapdaq = uxTapdaq.Instance;
			Assert.False (tapdaq.Started);
			Assert.False (tapdaq.HasInterstitial ());
			tapdaq.StartSdk ();
			Assert.True (tapdaq.Started);
			Assert.False (tapdaq.Supported);
			Assert.False (tapdaq.HasInterstitial ());
		}
	}
}
