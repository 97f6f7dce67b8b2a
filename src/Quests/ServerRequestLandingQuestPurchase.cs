/*
 * Request for a landing-quest purchase; all its content comes from the base request type.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Quests
{
    public class ServerRequestLandingQuestPurchase : BaseServerResourceRequest
    {
    }
}
