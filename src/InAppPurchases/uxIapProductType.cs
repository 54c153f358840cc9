/*
 * Purchase kind of a product; Undefined cannot be purchased.
 */
namespace uxLib.InAppPurchases
{
	public enum uxIapProductType
	{
		Undefined,
		Consumable,
		NotConsumable
	}
}
