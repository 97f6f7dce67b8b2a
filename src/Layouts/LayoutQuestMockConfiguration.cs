/*
 * Serializable settings for a quest toggle and for the required, per-board and starting item
 * counts.
 */
using System;

namespace BoardKings.Layouts
{
    [Serializable]
    public class LayoutQuestMockConfiguration
    {
        public bool EnableLayoutQuest { get; set; }

        public int ItemsRequired { get; set; }

        public int ItemsPerBoard { get; set; }

        public int ItemsStartWith { get; set; }
    }
}
