/*
 * Scene a purchase started from: Travel, Jail or Board.
 */
namespace BoardKings.Billing.Analytics
{
    public enum InAppEventSrcSceneType
    {
        Travel,
        Jail,
        Board,
    }
}
