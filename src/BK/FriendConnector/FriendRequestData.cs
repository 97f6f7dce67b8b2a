using BoardKings.Player;

namespace BK.FriendConnector
{
    /// <summary>
    /// A pending friendship invite, from the player who sent it.
    /// </summary>
    public class FriendRequestData
    {
        public BasePlayer Player { get; set; }
    }
}
