/*
 * Outcomes of purchase calls; the tests count ItemAlreadyOwned as a success, like Ok.
 */
namespace uxLib.InAppPurchases
{
	public enum IapResultCodes
	{
		Ok,
		Failed,
		Cancelled,
		VerificationFailed,
		ServiceUnavailabe,
		ItemUnavailable,
		ItemAlreadyOwned,
		NotSupported,
		CannotMakePayment,
		InvalidOperationException,
		BadRequestException,
		UnknownException
	}
}
