/*
 * A Strange signal whose dispatch hands a ServerResponseLandingQuestPurchase to its listeners,
 * with no members of its own.
 */
using BoardKings.Building;
using BoardKings.Building.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
    public class ResponseLandingQuestPurchaseSuccessSignal : Signal<ServerResponseLandingQuestPurchase>
    {
    }
}
