/*
 * News item for another player getting locked in the player's jail; it carries only the acting
 * player and a fixed message, and adds nothing to analytics.
 */
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public class RemotePlayerJailedNewsItem : BaseNewsItem
    {
        private readonly string REMOTE_JAIL_INFO_TEXT = "Got locked up in your jail";

        public RemotePlayerJailedNewsItem(BasePlayer byWhom)
            : base(byWhom)

        {
        }

        public override string GetInfoText()
        {
            return REMOTE_JAIL_INFO_TEXT;
        }
    }
}
