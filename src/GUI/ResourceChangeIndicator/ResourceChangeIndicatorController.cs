/*
 * Drives one floating popup that shows a resource change as an icon, a sign and a short amount
 * over a point in the world. Setup picks the icon from the serialized mapping, scales the icon and
 * fonts, chooses text and outline colours from the sign of the amount, and restarts the positive
 * or negative Animator state from its first frame. Each frame, Update projects the stored world
 * position onto the canvas through the main game camera, so the popup follows that point as the
 * camera moves. Once the animation has finished and no icon tweens are tracked, Update dispatches
 * OnIsRecycleable so the owner can return the popup to its pool. Setup must run before the first
 * Update, because it supplies the animator, canvas and tween list.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.GUI.UICanvas;
using BoardKings.Utils;
using MideRel;
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using MideRel.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ResourceChangeIndicator
{
    public class ResourceChangeIndicatorController : MonoBehaviour
    {
        /// <summary>
        /// Setup plays one of these state hashes on layer 0.
        /// </summary>
        private static readonly int ShowPositivePopup = Animator.StringToHash("PopUp");
        private static readonly int ShowNegativePopup = Animator.StringToHash("PopUp Negative");

        /// <summary>
        /// Searched with Find, so the first entry whose ChangeType matches wins, and a type with no
        /// entry hides the icon.
        /// </summary>
        [SerializeField] private List<ResourceChangeMapping> _icons;
        [SerializeField] private Image _currentIcon;
        [SerializeField] private Text _amountLabel;
        [SerializeField] private Text _signLabel;
        /// <summary>
        /// Base font sizes are multiplied by the Setup scale and rounded, e.g. 40 at scale 1.5
        /// gives a font size of 60.
        /// </summary>
        [SerializeField] private float _defaultSignTextSize;
        [SerializeField] private float _defaultAmountTextSize;

        [SerializeField] private RectTransform _iconPivotRectTransform;

        /// <summary>
        /// Text colours are used only when Setup gets Color.clear. The negative outline is used as
        /// is, while the positive outline is passed through the amount's description type.
        /// </summary>
        [SerializeField] private Color _positiveTextColor;
        [SerializeField] private Color _positiveOutlineTextColor;
        [SerializeField] private Color _negativeTextColor;
        [SerializeField] private Color _negativeOutlineTextColor;

        private IMainUICanvas _mainUICanvas;

        private Animator _animator;
        /// <summary>
        /// Kept from Setup so Update can re-project the same world point every frame.
        /// </summary>
        public Vector3 _worldPosition;
        /// <summary>
        /// Icon objects in flight, oldest first. Update will not report the popup recyclable while
        /// this list holds anything.
        /// </summary>
        private List<GameObject> _currentPopuplationTweensList;

        private const float ICONS_TO_BALANCE_INITIAL_DELAY = 0.1f;
        private const float ICONS_TO_BALANCE_INTERVAL = 0.1f;
        private const float ICONS_TO_BALANCE_BASE_DURATION = 0.6f;
        private const float ICONS_TO_BALANCE_SCALE_MULTIPLIER = 0.6f;
        private readonly float _iconsToBalanceNormalizeDivisor = Mathf.Sqrt(Mathf.Pow(Screen.height, 2) + Mathf.Pow(Screen.width, 2)) / 2;

        private Transform _balancePivotTransform;
        private FastPool _iconsToBalanceFastPool;


        /// <summary>
        /// Dispatched with this popup as the argument on every frame that Update finds the popup
        /// finished, until a listener removes itself.
        /// </summary>
        public Signal<ResourceChangeIndicatorController> OnIsRecycleable = new Signal<ResourceChangeIndicatorController>();

        /// <summary>
        /// Reconfigures a popup, fresh or taken from a pool. Color.clear for color means use the
        /// default colour for the sign; iconsToBalanceFastPool may be left null.
        /// </summary>
        public void Setup(ResourceType type, long amount, Vector3 worldPosition, IMainUICanvas canvas, Transform balancePivotTransform,
            float scale, Color color, FastPool iconsToBalanceFastPool= null)
        {
            _animator = GetComponent<Animator>();
            // A new empty list per Setup keeps objects tracked during an earlier use from holding
            // back recycling.
            _currentPopuplationTweensList = new List<GameObject>();
            _mainUICanvas = canvas;
            _balancePivotTransform = balancePivotTransform;

            _iconsToBalanceFastPool = iconsToBalanceFastPool;
            bool negative = amount < 0;

            var iconMapping = _icons.Find(mapping => mapping.ChangeType == type);
            if (iconMapping != null)
            {
                _currentIcon.sprite = iconMapping.ChangeIcon;
                _currentIcon.rectTransform.localScale = Vector3.one * scale;
            }
            // The Image is disabled when no mapping matches, so a reused popup never keeps showing
            // the sprite from its previous use.
            _currentIcon.enabled = iconMapping != null;

            _signLabel.fontSize = Mathf.RoundToInt(_defaultSignTextSize * scale);
            _amountLabel.fontSize = Mathf.RoundToInt(_defaultAmountTextSize * scale);
            // The sign is drawn by its own label, so the amount label gets the magnitude: -250
            // shows "-" and the formatted 250. Math.Abs throws OverflowException for
            // long.MinValue.
            var finalAmount =  System.Math.Abs(amount);
            _amountLabel.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(finalAmount);

            // Any colour other than Color.clear replaces the text colour for both signs. Outline
            // colours still follow the sign.
            Color textColor = color == Color.clear
                ? (negative ? _negativeTextColor : _positiveTextColor)
                : color;
            
            if (negative)
            {
                SetSignBaseProperties("-", textColor, _negativeOutlineTextColor);
            }
            else
            {
                // The outline colour comes from the description type NumberUtils assigns to the
                // magnitude, with the default positive outline colour passed in.
                var descriptionType = NumberUtils.DescriptionTypeForNumber(finalAmount);
                SetSignBaseProperties("+", textColor, descriptionType.NumberColor(_positiveOutlineTextColor));
            }

            int animId = negative ? ShowNegativePopup : ShowPositivePopup;
            // Playing at normalized time 0 restarts the state even if a pooled object was stopped
            // partway through it.
            _animator.Play(animId, 0, 0f);

            _worldPosition = worldPosition;

            // Positioning right away stops the first rendered frame from showing the popup where
            // it was on its previous use.
            SimulateWorldPosition(_worldPosition, canvas);
        }

        /// <summary>
        /// The sign and the amount always share one text colour and one outline colour.
        /// </summary>
        private void SetSignBaseProperties(string sign, Color textColor, Color outlineColor)
        {
            _signLabel.text = sign;
            _signLabel.color = textColor;
            SetOutlineComponents(_signLabel.gameObject, outlineColor);

            _amountLabel.color = textColor;
            SetOutlineComponents(_amountLabel.gameObject, outlineColor);
        }


        /// <summary>
        /// Recolours every Outline on the object, since several can be stacked. If there are none,
        /// nothing changes.
        /// </summary>
        private void SetOutlineComponents(GameObject outlineGameObject, Color color)
        {
            var outlineComponents = outlineGameObject.GetComponents<Outline>();
            foreach (var outline in outlineComponents)
            {
                outline.effectColor = color;
            }
        }

        private IEnumerator TweenPopuplationToBalance(int amount, float scale, bool isOnTutorial = false)
        {
            yield return new WaitForSeconds(ICONS_TO_BALANCE_INITIAL_DELAY);

            Transform iconPivotParentTransform = _iconPivotRectTransform.parent;

            RectTransform rectTransform = transform as RectTransform;
            RectTransform iconBalanceRectTransform = _balancePivotTransform as RectTransform;

            for (int i = 0; i < amount; i++)
            {
                GameObject target = _iconsToBalanceFastPool.FastInstantiate();

                Transform targetTransform = target.transform;
                RectTransform targetRectTransform = targetTransform as RectTransform;

                targetTransform.SetParent(rectTransform.parent, false);
                targetTransform.localScale = Vector3.one * scale * ICONS_TO_BALANCE_SCALE_MULTIPLIER;
                
                _iconPivotRectTransform.SetParent(rectTransform.parent, true);
                targetRectTransform.anchoredPosition = _iconPivotRectTransform.anchoredPosition;
                _iconPivotRectTransform.SetParent(iconPivotParentTransform,true);
                targetTransform.SetAsFirstSibling();

                Vector2 startPos = rectTransform.anchoredPosition;
                Vector2 endPos = iconBalanceRectTransform.anchoredPosition;

                float tweenDuration = ICONS_TO_BALANCE_BASE_DURATION * Vector2.Distance(startPos, endPos) / _iconsToBalanceNormalizeDivisor;
                var populationTween = Vector3JellyTween.Play<MoveTween>(target, iconBalanceRectTransform.position, tweenDuration,
                    Easing.EaseType.easeInOutCubic, 0f, false);
                populationTween.PlayOnStart = true;
                populationTween.OnTweenComplete = OnPopuplationTweenComplete;

                _currentPopuplationTweensList.Add(target);

                yield return new WaitForSeconds(ICONS_TO_BALANCE_INTERVAL);
            }

            yield return null;
        }

        /// <summary>
        /// Pops the front of the list, so completions are matched to objects in the order the
        /// tweens were added.
        /// </summary>
        private void OnPopuplationTweenComplete()
        {
            _iconsToBalanceFastPool.FastDestroy(_currentPopuplationTweensList.PopFirst());
        }

        public void Update()
        {
            // normalizedTime of 1 or more means the current state has played through once. The
            // transition check keeps a finished state from counting while the animator is moving
            // to another state.
            if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f
                && !_animator.IsInTransition(0)
                && _currentPopuplationTweensList.IsNullOrEmpty())
            {
                OnIsRecycleable.Dispatch(this);
            }
            // Runs even on frames where recycling is signalled, so the popup stays on its world
            // point until it is pooled.
            SimulateWorldPosition(_worldPosition, _mainUICanvas);
        }

        private void SimulateWorldPosition(Vector3 worldPosition, IMainUICanvas canvas)
        {
            var rectTransform = transform as RectTransform;
            // The canvas converts the world point, as seen by the main game camera, into an
            // anchored position for this RectTransform.
            rectTransform.anchoredPosition = canvas.GetCanvasPosition(GameCamera.RootCamera.MainGameCamera, worldPosition);
        }
    }
}
