using uxLib.Assemblies;

namespace uxLib.GameCenter
{
	/// <summary>
	/// Settings for the game center; it only starts the native SDK when this is present and Enabled.
	/// </summary>
	[System.Serializable]
	public class uxGameCenterSettings : uxAssemblyExtension
	{
	}
}
