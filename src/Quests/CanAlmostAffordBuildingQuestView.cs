/*
 * Building quest bubble that also shows how close the player is to affording the price. A small
 * hook image and a slider fill split the key ratio between them, and both take either a repair
 * colour or a default colour. Empty overrides switch off the hover and big-quest animations.
 */
namespace BoardKings.Quests
{
    using BoardKings.Building;
    using BoardKings.Economy;
    using BoardKings.Utils.Extensions;
    using UnityEngine;
    using UnityEngine.UI;

    public class CanAlmostAffordBuildingQuestView : BuildingQuestView 
    {
        #region Inspector
        [SerializeField]
        private Slider _affordableQuestFill;
        [SerializeField]
        private Image _affordableQuestFillImage;
        [SerializeField]
        private Image _affordableQuestHook;
        [SerializeField]
        private Color _defaultFillColor;
        #endregion

        #region Members
        private const float START_HOOK_FILL = 0.1f;
        private const float START_BUBBLE_FILL = 0.07f;
        #endregion

        #region IFastPoolItem Interface Methods
        /// <summary>
        /// Lets the mediator show a gem-adjusted price in place of the quest's own price.
        /// </summary>
        public void UpdateAvailableFunds(BKResource price, BKResource availableFunds)
        {
            _resourceDisplay.Populate(price, availableFunds);
        }

        public void SetAffordabilityRatio(float affordabilityRatio)
        {
            // Only regular quests show partial progress; other quest types are drawn full.
            if (!ShouldHaveVisualFiller())
            {
                _affordableQuestHook.fillAmount = 1;
                _affordableQuestFill.value = 1;
                return;
            }

            // The hook fills across ratios 0 to 0.1 and the bubble across 0.07 to 1, overlapping
            // between 0.07 and 0.1. Examples: 0.05 gives hook 0.5 and fill 0; 0.08 gives hook 0.8
            // and fill about 0.011; 0.7 gives hook 1 and fill about 0.677.
            if (affordabilityRatio < START_BUBBLE_FILL)
            {
                _affordableQuestHook.fillAmount = affordabilityRatio / START_HOOK_FILL;
                _affordableQuestFill.value = 0;
            }
            else if (affordabilityRatio < START_HOOK_FILL)
            {
                _affordableQuestHook.fillAmount = affordabilityRatio / START_HOOK_FILL;
                _affordableQuestFill.value = (affordabilityRatio - START_BUBBLE_FILL) / (1 - START_BUBBLE_FILL);
            }
            else
            {
                _affordableQuestFill.value = (affordabilityRatio - START_BUBBLE_FILL) / (1 - START_BUBBLE_FILL);
                _affordableQuestHook.fillAmount = 1;
            }
        }
        #endregion
         
        #region Core Methods
        protected override void ApplyDefaultAnimatorState()
        {

        }

        protected override void UpdateAnimationBigQuestState()
        {
        }

        protected override void UpdateAnimationHoveringState()
        {
        }

        protected override void ApplyColors(bool isEnabled)
        {
            // Repair quests in an enabled view get the fix colour on the fill images; the base
            // call then sets the remaining colours.
            bool shouldOverrideColor = _questData.UpgradeData != null
                && _questData.UpgradeData.QuestType == QuestType.Repair && isEnabled;

            var fillColor = shouldOverrideColor ? _fixQuestColors.QuestFillColor : _defaultFillColor;

            ApplyColorsOnFill(fillColor);
            base.ApplyColors(isEnabled);
        }

        private void ApplyColorsOnFill(Color fillColor)
        {
            _affordableQuestHook.color = fillColor;
            _affordableQuestFillImage.color = fillColor; 
        }

        #endregion

        #region Private and Protected Methods
        
        private bool ShouldHaveVisualFiller()
        {
            return QuestData.UpgradeData.QuestType == QuestType.Regular;
        }
        #endregion
    }
}
