/*
 * Shows one perk's amount on a panel and reports clicks on it. ShowWithParameters stores the perk
 * and callback, formats the amount and activates the panel. PerkClicked then passes the stored
 * perk to the callback through SafeInvoke.
 */
using System;
using BoardKings.Economy;
using BoardKings.LevelUp.Communication;
using BoardKings.Utils;
using MideRel.Extensions;
using GameObjectUtils = BoardKings.Utils.GameObjectUtils;

namespace BoardKings.GUI.LevelUp
{
    using UnityEngine.UI;

    public class SimplePerkPanelController : BasePerkPanelController
    {
        [UnityEngine.SerializeField] private Text _perkAmountText;

        /// <summary>
        /// Each ShowWithParameters call replaces both fields, so a click reports the perk shown
        /// most recently.
        /// </summary>
        private PerkData _perkData;
        private Action<PerkData> _onPerkClicked;

        public override void ShowWithParameters(PerkData perkData, Action<PerkData> onPerkClicked)
        {
            _onPerkClicked = onPerkClicked;
            _perkData = perkData;

            // Only one-time key rewards use the short suffixed number; all other perks show
            // comma-separated currency text.
            if (perkData.PerkType == UpgradePerkType.OneTimeResources &&
                perkData.ItemType == PurchaseItemType.Keys)
            {
                _perkAmountText.text = perkData.Amount.GetShortSuffixedNumberDisplay();
            }
            else
            {
                _perkAmountText.text = perkData.Amount.GetCommaCurrency();
            }
            
            gameObject.SafeSetActive(true);
        }

        public override void PerkClicked()
        {
            _onPerkClicked.SafeInvoke(_perkData);
        }
    }
}
