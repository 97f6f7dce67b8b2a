/*
 * Lists the three places an invite can come from; Menu is zero.
 */
namespace BoardKings.Analytics
{
    public enum InviteSourceType
    {
        Menu,
        PromotionPopup,
        Main
    }
}
