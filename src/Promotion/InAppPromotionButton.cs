/*
 * A promotion button that also shows a price string, written exactly as passed in.
 */
using BoardKings.LoginSettings;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.UI;


namespace BoardKings.Promotion
{
    public class InAppPromotionButton : BasePromotionButton
    {
        #region Data members

        [SerializeField] private Text _priceText;

        #endregion]

        #region Methods

        public void InitPromotionButton(Coordinates coordinates, string buttonName, Sprite sprite, string formattedPrice)
        {
            // The base setup runs first, then the price fills the extra label.
            InitPromotionButton(coordinates, buttonName, sprite);
            _priceText.text = formattedPrice;
        }

        #endregion
    }

}
