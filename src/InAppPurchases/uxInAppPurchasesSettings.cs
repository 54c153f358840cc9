/*
 * Serializable IAP settings; uxIapManager.StartSdk reads their inherited Enabled flag.
 */
using UnityEngine;
using uxLib;
using uxLib.Assemblies;

namespace uxLib.InAppPurchases
{
	[System.Serializable]
	public class uxInAppPurchasesSettings : uxAssemblyExtension  {
	}
}
