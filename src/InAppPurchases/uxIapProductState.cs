/*
 * Whether a product's store data came in the latest answer.
 */
namespace uxLib.InAppPurchases
{
	public enum uxIapProductState
	{
		OutOfDate,
		Updated
	}
}
