/*
 * Shared base for promotion buttons. It places the button at the given offsets, names its popup
 * element and shows a sprite sized to its texture. Subclasses add a price or gem label after
 * calling this setup.
 */
using BoardKings.GUI.Popup;
using BoardKings.LoginSettings;
using BoardKings.Services;
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.UI;

namespace BoardKings.Promotion
{
    public class BasePromotionButton : MonoBehaviour
    {
        #region Data Members

        [SerializeField] protected RectTransform _burronRect;
        
        [SerializeField] protected PopupElementView _buttonViewElement;
        
        [SerializeField] private Image _buttonImage;
       
        #endregion
        
        #region Properties

        public string ElementName => _buttonViewElement.ElementName;
        
        #endregion

        #region Methods
      
        public void SetEnabled(bool active)
        {
            // Toggles this component and the popup element together.
            enabled = active;
            _buttonViewElement.enabled = active;
        }

        public void InitPromotionButton(Coordinates coordinates, string buttonName, Sprite sprite)
        {
            _burronRect.anchoredPosition = new Vector2(coordinates.XOffset,  coordinates.YOffset);
            _buttonViewElement.ElementName = buttonName;
            _buttonImage.sprite = sprite;
            // The button takes the pixel size of the sprite's whole texture.
            _burronRect.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
        }

        #endregion
    }

}
