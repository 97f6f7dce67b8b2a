using BoardKings.Economy;
using BoardKings.MissionPanel;
using BoardKings.Scriptables;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    /// <summary>
    /// Quest Item Buttons don't hold the handle to the event, instead it's being bubbled up the chain up to the Quest Menu Item which in turn holds a clickedSignal
    /// reference.
    ///
    /// To find out which quest item in total is being referred to, all we have to (and can) do is to request the QuestMenuItem's holding the Corresponding button.
    /// </summary>
    public class QuestMenuButton : BaseQuestMenuButton
    {
        [SerializeField]
        protected Text _priceLabel;
        
        [SerializeField]
        protected Color _defaultPriceColor;

        #region Implementation of the BaseQuestMenuButton

        /// <summary>
        /// Only the key cost is shown and stored back as the visual price; gem cost is ignored
        /// here.
        /// </summary>
        public override void Initialize(MissionData payload)
        {
            var price = payload.UpgradeData.Price.Keys;
            
            SetPriceLabel(price, payload.PlayerResources.Keys);
            payload.VisualPrice = new BKResource {Keys = price};
        }

        #endregion

        protected void SetPriceLabel(long priceAmount, long currencyOwned)
        {
            if (_priceLabel != null)
            {
                // Thousands and above use the cash formatter with a 5 argument; smaller amounts
                // use the suffixed display.
                var isThousands = NumberUtils.DescriptionTypeForNumber(priceAmount) >= NumberDescriptionType.Thousands;

                _priceLabel.text = isThousands ? StringFormattingUtils.GetShortFormatCash(priceAmount, 5, true) : StringFormattingUtils.GetShortSuffixedNumberDisplay(priceAmount);
                // Turns the price to the not-enough color only when strictly less is owned.
                _priceLabel.color = currencyOwned < priceAmount ? BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss) : _defaultPriceColor;
            }
        }
    }
}
