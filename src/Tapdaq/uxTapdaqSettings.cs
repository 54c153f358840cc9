/*
 * Serializable ad settings that hold an app id and client key alongside the base extension's
 * fields.
 */
using System;
using UnityEngine;
using uxLib.Assemblies;

namespace uxLib.Tapdaq
{
	[Serializable]
	public class uxTapdaqSettings : uxAssemblyExtension
	{
		public string AppId;
		public string ClientKey;

		public uxTapdaqSettings()
		{
		}
	}
}
