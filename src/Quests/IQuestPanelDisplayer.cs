/*
 * Displayer for the quest panel: shows or hides it, sets auto-hover and big-quest modes, and
 * places a bunny quest at a given transform per DependencyBunnyType.
 */
using BoardKings.DependencyBunnies;
using BoardKings.Game.DisplayManager;
using UnityEngine;

namespace BoardKings.Quests
{
    public interface IQuestPanelDisplayer : IDisplayer
    {
        bool AutoHoverQuests { get; set; }
        bool BigQuests { get; set; }
        void Show();
        void Hide();

        void ShowBunnyQuest(DependencyBunnyType bunnyType, Transform questLocation);
        void HideBunnyQuest(DependencyBunnyType bunnyType);
    }
}
