/*
 * Displays one amount row of a shop tile: the formatted amount, the item icon and the item
 * colours. Awake caches the Shadow components on the amount text. SetPurchaseItem uses them to
 * mark bonus rows: bonus rows get the bonus colour and visible shadows, while other rows use the
 * item type's colour with shadows off.
 */
using MideRel.Extensions;
using BoardKings.Economy;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Shop {
    public class ShopItemText : MonoBehaviour {
        private static readonly Color DEFAULT_ICON_TINT = Color.white;

        [SerializeField] private Text _amountText;
        [SerializeField] private Image _image;
        [SerializeField] private Color _bonusIndicationColor;
        private Shadow[] _shadows;

        private void Awake() {
            _shadows = _amountText.GetComponents<Shadow>();
        }

        public void SetAmount( long amount ) {
            _amountText.text = StringFormattingUtils.GetCommaShortFormatCash( amount, 9999L );
        }

        public void SetIcon( Sprite icon ) {
            _image.sprite = icon;
        }

        public void SetPurchaseItem( PurchaseItemType itemType, bool isBonus ) {
            var itemColor = itemType.ItemColor();
            _amountText.color = isBonus ? _bonusIndicationColor : itemColor;
            // Only Energy icons take the item colour as a tint; every other icon stays white.
            _image.color = itemType == PurchaseItemType.Energy ? itemColor : DEFAULT_ICON_TINT;
            
            // The shadows act as the bonus highlight, so they are on only for bonus rows.
            if (!_shadows.IsNullOrEmpty()) {
                foreach (var shadow in _shadows) {
                    shadow.enabled = isBonus;
                }
            }
        }
    }
}
