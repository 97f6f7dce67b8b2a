namespace MideRel.Billing.ProductObject
{
	/// <summary>
	/// A product as the store lists it, with its price formatted for the player's store.
	/// </summary>
	public class StoreProductDetails
	{
		public StoreProductDetails(string productId, string formattedPrice)
		{
			ProductId = productId;
			FormattedPrice = formattedPrice;
		}

		public string ProductId { get; private set; }
		public string FormattedPrice { get; private set; }
	}
}
