/*
 * Plain data for one upgrade quest list row: its pricing mode, upgrade cost and player funds,
 * levels before and after, current score, promised avatar sprites and a sort priority.
 */
using BoardKings.Economy;
using RSG;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel.ListItems.Data
{
    public class BaseUpgradeQuestListItemData
    {
        public Mode PricingMode;
        public BKResource UpgradeCost;
        public BKResource PlayerResources;
        public int PreUpgradeLevel;
        public int PostUpgradeLevel;

        public int CurrentScore;

        public IPromise<Sprite> PreUpgradeAvatarPromise;
        public IPromise<Sprite> PostUpgradeAvatarPromise;

        public int SortPriority;

        public enum Mode
        {
            Enabled,
            CannotAfford,
            ConditionsUnmet
        }
    }
}
