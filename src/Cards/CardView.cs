/*
 * UI card that shows an amount in a Text field. ShowCard activates it and caches the text, its
 * Shadow effects and their base colours once. Key amounts get a short suffix and a colour based on
 * magnitude, while other resources are shown as plain whole numbers.
 */
using BoardKings.GUI;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Cards
{
    public class CardView : BaseCardView
    {
        [SerializeField]
        private Text _amount;
        [SerializeField]
        private CardType _type;
        private Shadow[] _shadows;
        private Color _baseTextColor;
        private Color _baseOutlineColor;

        [SerializeField]
        private Color _inverseOutlineColor = Color.white;

        public override CardType CardType
        {
            get { return _type; }
        }

        public override void ShowCard()
        {
            GameObjectUtils.SafeSetActive(gameObject, true);
            // Falls back to the first child Text when none is assigned.
            if(_amount == null)
            {
                _amount = GetComponentInChildren<Text>();
            }
            // Cached a single time, before any recolouring, so the base colours stay available. At
            // least one Shadow component must be present.
            if(_shadows == null && _amount != null)
            {
                _shadows = _amount.GetComponents<Shadow>();
                _baseOutlineColor = _shadows[0].effectColor;
                _baseTextColor = _amount.color;
            }
        }

        public override void ShowCardWithAmount(long amount, GUI.ResourceChangeIndicator.ResourceType resourceType)
        {
            ShowCard();

            NumberDescriptionType numberDescriptionType = NumberUtils.DescriptionTypeForNumber(amount);

            if (resourceType == GUI.ResourceChangeIndicator.ResourceType.Keys)
            {
                _amount.text = amount.GetShortSuffixedNumberDisplay();
                SetAmountColor(numberDescriptionType);
            }
            else
            {
                // The "0" format prints the whole number with no grouping or suffix.
                _amount.text = amount.ToString("0");
            }
        }

        public override void HideCard()
        {
            GameObjectUtils.SafeSetActive(gameObject, false);
        }

        private void SetAmountColor(NumberDescriptionType numberDescriptionType)
        {
            _amount.color = numberDescriptionType.NumberColor(_baseTextColor);
            if (_shadows != null)
            {
                // Amounts below LargeNumber keep the base outline colour, and larger ones use the
                // inverse outline colour.
                var color = numberDescriptionType < NumberDescriptionType.LargeNumber ? _baseOutlineColor : _inverseOutlineColor;
                foreach (var shadow in _shadows)
                {
                    shadow.effectColor = color;
                }
            }
        }
    }
}
