/*
 * A Strange signal that carries a PoliceQuestAnalyticParams payload to its listeners when
 * dispatched, with no members of its own.
 */
using BoardKings.Building;
using BoardKings.Building.Communication;
using strange.extensions.signal.impl;
using BoardKings.Quests;

namespace BoardKings.Building.Signals
{
    public class SendPoliceQuestAnalyticSignal : Signal<PoliceQuestAnalyticParams>
    {
    }
}
