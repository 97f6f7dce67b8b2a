/*
 * Dependency quest row data that adds reward amounts, required and minimum score, reward and icon
 * sprites, and a tint colour.
 */
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel.ListItems.Data
{
    public class DependencyQuestListItemData : BaseUpgradeQuestListItemData
    {
        public int CurrentRewardAmount;
        public int RewardAmountGainedFromUpgrade;
        public int RequiredScoreToUpgrade;
        public int MinScoreProgress;
        public Sprite RewardSprite;
        public Color DependencyColor;
        public Sprite IconSprite;
    }
}
