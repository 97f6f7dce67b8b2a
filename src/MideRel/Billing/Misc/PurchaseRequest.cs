namespace MideRel.Billing.Misc
{
	public class PurchaseRequest
	{
		public PurchaseRequest(string productId, string extraInfo = null)
		{
			ProductId = productId;
			ExtraInfo = extraInfo;
		}

		public string ProductId { get; private set; }

		/// <summary>
		/// Returned with the bought product as TransactionProduct.ExtraInfo.
		/// </summary>
		public string ExtraInfo { get; private set; }
	}
}
