/*
 * A signal and its read-only payload telling listeners whether to show pointers at the quest of a
 * building, which is identified by a byte index.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Quests.Signals
{
    public class ShowBunnysPointingToQuestSignalData
    {
        /// <summary>
        /// fixQuest defaults to false. All three properties can be set only here.
        /// </summary>
        public ShowBunnysPointingToQuestSignalData(byte buildingIndex, bool show, bool fixQuest = false)
        {
            BuildingIndex = buildingIndex;
            Show = show;
            FixQuest = fixQuest;
        }

        public byte BuildingIndex { get; private set; }
        public bool Show { get; private set; }
        public bool FixQuest { get; private set; }
    }

    public class ShowBunnysPointingToQuestSignal : Signal<ShowBunnysPointingToQuestSignalData>
    {
    }
}
