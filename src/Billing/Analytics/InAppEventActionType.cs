/*
 * Purchase flow outcomes, from Open to Invalid, with implicit values 0 to 4.
 */
namespace BoardKings.Billing.Analytics
{
    public enum InAppEventActionType
    {
        Open,
        Approve,
        Cancel,
        Fail,
        Invalid
    }
}
