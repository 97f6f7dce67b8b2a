/*
 * A promotion button that also shows a gem amount, formatted with
 * StringFormattingUtils.GetCommaCurrency.
 */
using BoardKings.LoginSettings;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.UI;

namespace BoardKings.Promotion
{
    public class BundlePromotionButton : BasePromotionButton
    {
        #region Data members
        
        [SerializeField] private Text _gemTextAmount;

        #endregion]

        #region Methods

        public void InitPromotionButton(Coordinates coordinates, string buttonName, Sprite sprite, int amountOfGems)
        {
            // Calls the three-argument base overload for position, name and sprite before setting
            // the gem label.
            InitPromotionButton(coordinates, buttonName, sprite);
            _gemTextAmount.text = StringFormattingUtils.GetCommaCurrency(amountOfGems);
        }

        #endregion
    }

}
