/*
 * A Strange signal whose dispatch passes a BaseQuestView to its listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Quests.Signals
{
    public class QuestViewOpenedSignal : Signal<BaseQuestView>
    {
    }
}
