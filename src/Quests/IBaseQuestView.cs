/*
 * Common surface of a quest view: its world position, hover and big-mode flags, open state, and
 * sibling index, which sets Unity UI draw order.
 */
using BoardKings.Building;
using UnityEngine;

namespace BoardKings.Quests
{
    public interface IBaseQuestView
    {
        Vector3 QuestWorldPosition { get; }
        bool AutoHover { get; set; }
        bool BigModeAvailable { get; set; }
        void SetSiblingIndex(int index);
        void BringToFront();
        bool IsOpen { get; }
    }
}
