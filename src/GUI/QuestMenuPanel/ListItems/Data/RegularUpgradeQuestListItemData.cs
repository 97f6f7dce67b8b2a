/*
 * Regular upgrade row data that adds the score and step gained from the upgrade.
 */
namespace BoardKings.GUI.QuestMenuPanel.ListItems.Data
{
    public class RegularUpgradeQuestListItemData : BaseUpgradeQuestListItemData
    {
        public int ScoreGainedFromUpgrade;
        public int CurrentStepOnGain;
        public int StepOnGainedFromUpgrade;
    }
}
