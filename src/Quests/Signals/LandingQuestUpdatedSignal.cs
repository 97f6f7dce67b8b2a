/*
 * A Strange signal that takes no payload and declares no members.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Quests.Signals
{
    public class LandingQuestUpdatedSignal : Signal
    {

    }
}
