/*
 * Two Facebook account actions, Connect and Disconnect, with values zero and one.
 */
namespace BoardKings.Analytics
{
    public enum FacebookActionType
    {
        Connect,
        Disconnect,
    }
}
