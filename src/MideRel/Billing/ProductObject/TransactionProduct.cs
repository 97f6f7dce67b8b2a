namespace MideRel.Billing.ProductObject
{
	/// <summary>
	/// A bought product: the store's transaction and receipt, and the ExtraInfo the purchase
	/// request carried (the game server's transaction id).
	/// </summary>
	public class TransactionProduct
	{
		public TransactionProduct(string productId, string transactionId, string receiptData, string receiptSignature, string extraInfo)
		{
			ProductId = productId;
			TransactionId = transactionId;
			ReceiptData = receiptData;
			ReceiptSignature = receiptSignature;
			ExtraInfo = extraInfo;
		}

		public string ProductId { get; private set; }
		public string TransactionId { get; private set; }
		public string ReceiptData { get; private set; }
		public string ReceiptSignature { get; private set; }
		public string ExtraInfo { get; private set; }
	}
}
