// Stand-in for the Unity engine (UnityEngine.Purchasing, Unity IAP): src only imports the namespace; nothing is sold here.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelledPurchase, PaymentDeclined, DuplicateTransaction, Unknown }
}
