/*
 * Building quest bubble that shows one icon per quest type and a price section comparing the
 * upgrade price with the player's funds. Repair quests use a separate colour set while the view is
 * enabled.
 */
namespace BoardKings.Quests
{
    using BoardKings.Building;
    using BoardKings.Economy;
    using BoardKings.GUI.MainPanel;
    using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
    using UnityEngine;
    using UnityEngine.UI;

    public class BuildingQuestView : BaseBuildingQuestView
    {
        #region Inspector
        [SerializeField]
        private Image[] _questIcons;
        [SerializeField]
        protected RegularUpgradeListItemPricingSection _resourceDisplay;
        
        [SerializeField]
        protected QuestViewColorData _fixQuestColors;
        #endregion

        #region Core Methods   
        protected override void ApplyColors(bool isEnabled)
        {
            // Repair quests in an enabled view use the fix colours; every other case falls back to
            // the base colours.
            if (_questData.UpgradeData != null && _questData.UpgradeData.QuestType == QuestType.Repair && isEnabled)
            {
                _buyButtonText.color = _fixQuestColors.ButtonTextColor;
                _questFill.color = _fixQuestColors.QuestFillColor;
                _questPointerFill.color = _fixQuestColors.QuestFillColor;   
            }
            else
            {
                base.ApplyColors(isEnabled);
            }
        }

        /// <summary>
        /// currentScore is not used here. Without upgrade data, the display is left unchanged.
        /// </summary>
        public override void UpdateAvailableFunds(BKResource availableFunds, int currentScore = 0)
        {
            if (QuestData.UpgradeData == null)
            {
                return;
            }

            _resourceDisplay.Populate(QuestData.UpgradeData.Price, availableFunds);
        }

        protected override void ApplyQuestIcon()
        {
            if (QuestData.UpgradeData == null)
            {
                return;
            }

            ApplyQuestType(QuestData.UpgradeData.QuestType);
        }

        private void ApplyQuestType(QuestType questType)
        {
            // The enum value indexes _questIcons directly, so the array must hold one icon per
            // QuestType in enum order; a value past the end throws.
            var questTypeIndex = (int)questType;

            // disable all 
            for (int i = 0; i < _questIcons.Length; i++)
            {
                _questIcons[i].gameObject.SetActive(false);
            }

            // enable only the one we need
            _questIcons[questTypeIndex].gameObject.SetActive(true); 
        }
        #endregion
    }
}
