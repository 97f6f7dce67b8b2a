/*
 * Request type adding to BaseServerRequest a transaction id together with its receipt data and
 * receipt signature.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
    public class ServerRequestValidate : BaseServerRequest
    {
        public string TransactionId { get; set; }
        public string ReceiptData { get; set; }
        public string ReceiptSignature { get; set; }        
    }
}
