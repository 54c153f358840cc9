/*
 * Describes one store product: its fixed id and type, plus price data and a state that queries set
 * to OutOfDate and successful replies set to Updated.
 */
namespace uxLib.InAppPurchases
{
	public class uxIapProduct
	{
		public readonly string Id;
		public readonly uxIapProductType ProductType;
		public string FormattedPrice;
		public float Price;
		public uxIapProductState State;

		public uxIapProduct(string id, uxIapProductType productType)
		{
			this.Id = id;
			this.ProductType = productType;
		}

		/// <summary>
		/// Clears the price data without touching Id or ProductType.
		/// </summary>
		public void Reset()
		{
			FormattedPrice = null;
			Price = 0f;
			State = uxIapProductState.OutOfDate;
		}

		public override string ToString ()
		{
			return string.Format ("uxIapProduct: Id = {0} ({3}), FormattedPrice = {1}, Price = {2}", Id, FormattedPrice, Price, ProductType.ToString());
		}
	}
}
