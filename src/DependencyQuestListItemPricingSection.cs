/*
 * Shows a dependency quest's score condition as "current / required" text and a slider. It
 * switches the conditions-unmet container on only for the ConditionsUnmet mode. It then hands cost
 * and funds to the shared pricing logic, which picks Enabled or CannotAfford from affordability
 * alone.
 */
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;
using BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews;
using UnityEngine;
using UnityEngine.UI;

public class DependencyQuestListItemPricingSection : BasePricingSection
{
    private const string CONDITION_TEXT_FORMAT = "{0} / {1}";
    
    [SerializeField]
    private Slider _conditionSlider;

    [SerializeField]
    private Text _conditionText;

    [SerializeField]
    private GameObject _conditionsUnmetModeContainer;

    public void Populate(BaseUpgradeQuestListItemData.Mode mode, BKResource resourceCost, BKResource availableResources, int requiredScore, int currentScore)
    {
        if (_conditionText != null)
        {
            _conditionText.text = string.Format(CONDITION_TEXT_FORMAT, currentScore, requiredScore);
        }
        
        if (_conditionSlider != null)
        {
            // Max is set before value because a Slider clamps its value to the current range. With
            // an old max of 50, setting 80 first would leave the value stuck at 50.
            _conditionSlider.maxValue = requiredScore;
            _conditionSlider.value = currentScore;
        }
        
        _conditionsUnmetModeContainer.SetActive(mode == BaseUpgradeQuestListItemData.Mode.ConditionsUnmet);
        
        InternalPopulate(resourceCost, availableResources);
    }
}
