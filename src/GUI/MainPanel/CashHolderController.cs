/*
 * Shows the player's key count on the main panel and controls the pulse and idle triggers of the
 * icon animator. Init must run first to record the label's color; until then HandleKeys changes
 * nothing. At or above the Billion scale, HandleKeys also shows a banner whose background color
 * and text sprite are chosen by the number's scale.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainPanel
{
    public class CashHolderController : MonoBehaviour
    {
        [SerializeField]
        private Text _keysLabel;

        /// <summary>
        /// Indexed by the scale enum's integer value minus 3.
        /// </summary>
        [SerializeField]
        private Sprite[] _keysBigSprites;
        [SerializeField]
        private Image _keysBigTextBGImage;
        [SerializeField]
        private Image _keysBigTextImage;
        [SerializeField]
        private Image _keysBigContourImage;
        [SerializeField]
        private GameObject _keysBigBanner;

        [SerializeField]
        private Animator _carrotIconAnimator;

        private static readonly int PulseTriggerName = Animator.StringToHash("Pulse");
        private static readonly int IdleTriggerName = Animator.StringToHash("Idle");

        /// <summary>
        /// Color.clear marks that Init has not yet recorded the label color.
        /// </summary>
        private Color _defaultKeysColor = Color.clear;

        public void Init()
        {
            // Recording the label color also enables HandleKeys.
            _defaultKeysColor = _keysLabel.color;
            _keysLabel.text = "0";
        }

        /// <summary>
        /// Passing false disables the icon animator, so the pulse and idle triggers have no visible
        /// effect until it is enabled again.
        /// </summary>
        public void EnableCoinsAnimator(bool enabled = true)
        {
            _carrotIconAnimator.enabled = enabled;
        }

        public void SetCoinsIdle()
        {
            _carrotIconAnimator.SetTrigger(IdleTriggerName);
        }

        public void SetCoinsPulsing()
        {
            _carrotIconAnimator.SetTrigger(PulseTriggerName);
        }

        public void HandleKeys(long keys)
        {
            if (_defaultKeysColor == Color.clear)
                return;

            // The contour and banner are switched on or off by this test on every call, so they
            // hide again when keys drop below the threshold.
            bool isBig = keys >= NumberDescriptionType.Billion.DescribedNumericScale();
            _keysBigContourImage.gameObject.SafeSetActive(isBig);
            _keysBigBanner.SafeSetActive(isBig);

            // Writes the number in short form, in the label's original color.
            TextUtils.DisplayNumberForText(_keysLabel, keys, NumberDisplayType.Short, false, _defaultKeysColor);

            if (isBig)
            {
                NumberDescriptionType numberType = NumberUtils.DescriptionTypeForNumber(keys);
                _keysBigTextBGImage.color = GetTextImageBackgroundColorForNumericScale(numberType);
                _keysBigTextImage.sprite = GetTextSpriteForNumericScale(numberType);
                // Resizes the image to the new sprite's own size.
                _keysBigTextImage.SetNativeSize();
            }
        }

        private Color GetTextImageBackgroundColorForNumericScale(NumberDescriptionType numberDescriptionType)
        {
            return numberDescriptionType.NumberColor(Color.clear);
        }

        private Sprite GetTextSpriteForNumericScale(NumberDescriptionType numberDescriptionType)
        {
            // The enum member whose value is 3 selects the first sprite.
            return _keysBigSprites[(int)numberDescriptionType - 3];
        }
    }
}
