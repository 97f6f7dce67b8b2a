/*
 * Renders an upgrade's price as two resource rows, each with a lit and an unlit variant, plus the
 * mode containers. The carrot row shows Keys and the gem row shows PremiumCurrency. Subclasses
 * call one of three InternalPopulate overloads, which chain downward. The first derives the mode
 * from affordability, the second derives each row's lit state by comparing funds with cost per
 * currency, and the third applies both to the GameObjects. Each row is handled on its own, so a
 * bad inspector setup for one currency only skips that currency.
 */
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews
{
    public abstract class BasePricingSection : MonoBehaviour
    {
        [SerializeField]
        private Text[] _carrotCosts;
        
        [SerializeField]
        private Text[] _gemCosts;

        [SerializeField]
        private GameObject _litCarrotRow;

        [SerializeField]
        private GameObject _unlitCarrotRow;

        [SerializeField]
        private GameObject _litGemRow;

        [SerializeField]
        private GameObject _unlitGemRow;

        [SerializeField]
        private bool _hideResourceWhenZero;

        [SerializeField]
        private GameObject _enabledModeContainer;

        [SerializeField]
        private GameObject _cannotAffordModeContainer;

        protected void InternalPopulate(BKResource resourceCost, BKResource availableFunds)
        {
            // The mode is decided by BKResource.CanAfford over the whole cost, while row lighting
            // further down compares each currency on its own.
            var mode = availableFunds.CanAfford(resourceCost) ? BaseUpgradeQuestListItemData.Mode.Enabled : BaseUpgradeQuestListItemData.Mode.CannotAfford;
            InternalPopulate(mode, resourceCost, availableFunds);
        }

        protected void InternalPopulate(BaseUpgradeQuestListItemData.Mode displayMode, BKResource resourceCost, BKResource availableFunds)
        {
            // A row is lit when funds cover that currency. For example, 300 Keys against a cost of
            // 500 leaves the carrot row unlit even if gems suffice.
            var hasEnoughCarrots = availableFunds.Keys >= resourceCost.Keys;
            var hasEnoughGems = availableFunds.PremiumCurrency >= resourceCost.PremiumCurrency;

            InternalPopulate(displayMode, resourceCost, hasEnoughCarrots, hasEnoughGems);
        }

        protected void InternalPopulate(BaseUpgradeQuestListItemData.Mode displayMode, BKResource resourceCost, bool carrotRowLit, bool gemsRowLit)
        {
            UpdateResource(resourceCost.Keys, _litCarrotRow, _unlitCarrotRow, carrotRowLit, _carrotCosts);
            UpdateResource(resourceCost.PremiumCurrency, _litGemRow, _unlitGemRow, gemsRowLit, _gemCosts);

            // Only Enabled and CannotAfford have containers here, so ConditionsUnmet turns both
            // off. Either container may be left unassigned.
            if (_enabledModeContainer != null)
            {
                _enabledModeContainer.SetActive(displayMode == BaseUpgradeQuestListItemData.Mode.Enabled);
            }

            if (_cannotAffordModeContainer != null)
            {
                _cannotAffordModeContainer.SetActive(displayMode == BaseUpgradeQuestListItemData.Mode.CannotAfford);
            }
        }

        private void UpdateResource(long cost, GameObject litRow, GameObject unlitRow, bool isRowLit, Text[] textFields)
        {
            // A missing row or an empty text array logs a warning and leaves this currency's rows
            // and texts untouched.
            if (litRow == null || unlitRow == null || textFields.IsNullOrEmpty())
            {
                JalsaVio.Log("Resource fields are not setup correctly", LogLevelType.Warn);
                return;
            }

            var litRowActive = isRowLit;
            var unlitRowActive = !isRowLit;

            // With the flag set, a zero cost hides both variants, so the currency drops out of the
            // price.
            var hideResource = _hideResourceWhenZero && cost == 0;
            
            if (hideResource)
            {
                litRowActive = false;
                unlitRowActive = false;
            }
            
            // activeSelf is compared first so that SetActive is only called when the state
            // changes.
            if (litRow.activeSelf != litRowActive)
            {
                litRow.SetActive(litRowActive);
            }

            if (unlitRow.activeSelf != unlitRowActive)
            {
                unlitRow.SetActive(unlitRowActive);
            }

            // Every text in the array shows the same short suffixed cost, even when both rows are
            // hidden.
            foreach (var textField in textFields)
            {
                textField.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(cost);
            }
        }
    }
}
