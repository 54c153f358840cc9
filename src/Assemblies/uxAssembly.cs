using uxLib.GameCenter;
using uxLib.InAppPurchases;

namespace uxLib.Assemblies
{
	/// <summary>
	/// The game's settings of each module, set before the module is started; null means disabled.
	/// </summary>
	public class uxAssembly
	{
		private static uxAssembly _instance = new uxAssembly ();

		public uxGameCenterSettings GameCenter;
		public uxInAppPurchasesSettings InAppPurchases;

		public static uxAssembly Instance
		{
			get { return _instance; }
		}
	}
}
