using System;

namespace uxLib.Assemblies
{
	/// <summary>
	/// Settings of one module; the module starts only when they are present and Enabled.
	/// </summary>
	[Serializable]
	public class uxAssemblyExtension
	{
		public bool Enabled;
	}
}
