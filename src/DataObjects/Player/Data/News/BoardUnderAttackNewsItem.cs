/*
 * News item for another player visiting the board; it carries only the acting player and a fixed
 * message, and adds nothing to analytics.
 */
using BoardKings.Player;

namespace DataObjects.Player.Data.News
{
    public class BoardUnderAttackNewsItem : BaseNewsItem
    {
        private readonly string BOARD_UNDER_ATTACK_INFO_TEXT = "Visited your board";

        public BoardUnderAttackNewsItem(BasePlayer byWhom)
            : base(byWhom)
        {
        }

        public override string GetInfoText()
        {
            return BOARD_UNDER_ATTACK_INFO_TEXT;
        }
    }
}
