/*
 * Builds and runs one multiplier choice button from a MultiplierSetting. InitializeButton sizes
 * and places the button, starts it at zero scale, sets its texts, colors and effects, and works
 * out the lock state from the player level. UpdateLockState can be called again when the level
 * changes. ToggleShowHide scales the button in or out. A click on an unlocked button passes the
 * setting to the callback. A click on a locked button instead plays a lock animation, whose two
 * DOTween sequences are built once and replayed.
 */
using System;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Multipliers
{
    public class MultiplierButton : MonoBehaviour
    {
        private const string UNLOCKS_AT_TEXT_FORMAT = "UNLOCKS AT LEVEL {0}";
        private const string MULTIPLIER_TEXT_FORMAT = "x{0}";
        private const float SCALE_ANIMATION_DURATION = 0.3f;

        private const string NO_EFFECT = "none";
        private const string SPARKLE_TYPE_EFFECT = "sparkle";
        private const string SPARKLE_SHINE_TYPE_EFFECT = "sparkleshine";
        private const string BEVEL_EFFECT = "bevel";

        [SerializeField] private Image _buttonBackground;

        [SerializeField] private Text _titleText;
        [SerializeField] private Text _multiplierText;
        [SerializeField] private Text _unlockText;
        [SerializeField] private CanvasGroup _buttonTextGroup;

        [SerializeField] private float _fontSizeToHeightRatio;
        [SerializeField] private float _unlockFontSizeToHeightRatio;

        [SerializeField] private RectTransform _lockIconHolder;
        [SerializeField] private RectTransform _lockNewLocation;
        [SerializeField] private Color _multiplierTextColor;
        [SerializeField] private Color _disabledTextColor;
        [SerializeField] private Color _unlockTextColor;


        [SerializeField] private float _shineBrightness;

        [SerializeField] private float _lockAnimationFadeDuration = 0.3f;
        [SerializeField] private float _lockAnimationFadeInDelay = 0.2f;
        [SerializeField] private float _lockAnimationReverseDelay = 1.0f;
        [SerializeField] private Vector3 _lockAnimationScale;
        [SerializeField] private AnimationCurve _lockScaleAnimationCurve;

        [SerializeField] private GameObject _sparkleEffect;
        [SerializeField] private GameObject _sparkleShineEffect;
        [SerializeField] private GameObject[] _bevelEffect;

        [SerializeField] private Image _shineImage;

        private RectTransform _cachedTransform;
        private MultiplierSetting _multiplierSettings;
        private Action<MultiplierSetting> _onClick;
        private bool _locked;

        private Sequence _showLockedSequence;
        private Sequence _hideLockedSequence;
        private bool _isPlayingLockedAnimation;

        public void InitializeButton(MultiplierSetting setting, float width, float height, float yPosition,
            int playerLevel, Action<MultiplierSetting> clickCallback)
        {
            _multiplierSettings = setting;
            _onClick = clickCallback;
            _cachedTransform = transform as RectTransform;
            _cachedTransform.sizeDelta = new Vector2(width, height);
            _cachedTransform.anchoredPosition = new Vector2(0, yPosition);
            // The button starts at zero scale, so it stays invisible until ToggleShowHide shows
            // it.
            _cachedTransform.localScale = Vector3.zero;
            _titleText.text = setting.Title;
            _multiplierText.text = string.Format(MULTIPLIER_TEXT_FORMAT, setting.Multiplier);

            // Font size is the height times the ratio, truncated; for example, a height of 120 and
            // a ratio of 0.25 gives 30.
            int fontSizeSmall = (int) (height * _fontSizeToHeightRatio);


            _titleText.fontSize = fontSizeSmall;
            _multiplierText.fontSize = fontSizeSmall;

            // This changes the serialized color itself, so the unlock text starts fully
            // transparent until the lock animation fades it in.
            _unlockTextColor.a = 0;
            // Shows the unlock level plus one; for example, an UnlockLevel of 9 reads UNLOCKS AT
            // LEVEL 10.
            _unlockText.text = string.Format(UNLOCKS_AT_TEXT_FORMAT, _multiplierSettings.UnlockLevel + 1);
            _unlockText.color = _unlockTextColor;
            _unlockText.fontSize = (int) (height * _unlockFontSizeToHeightRatio);

            Color backgroundColor;
            // If the string does not parse as an HTML color, the background keeps its current
            // color.
            if (ColorUtility.TryParseHtmlString(setting.Color, out backgroundColor))
            {
                _buttonBackground.color = backgroundColor;
            }

            UpdateLockState(playerLevel);
            HandleEffects(setting.Effect);
        }

        public void UpdateLockState(int playerLevel)
        {
            // Does nothing until InitializeButton has stored a setting.
            if (_multiplierSettings == null)
            {
                return;
            }

            // A player level equal to UnlockLevel counts as unlocked.
            _locked = playerLevel < _multiplierSettings.UnlockLevel;

            GameObjectUtils.SafeSetActive(_lockIconHolder.gameObject, _locked);

            var textColor = _locked ? _disabledTextColor : _multiplierTextColor;
            _titleText.color = textColor;
            _multiplierText.color = textColor;
        }

        /// <summary>
        /// Immediate mode sets the final scale, raycast and active state at once; otherwise the
        /// change is tweened, after an optional delay.
        /// </summary>
        public void ToggleShowHide(bool show, bool immediate = false, float delay = 0)
        {
            if (immediate)
            {
                transform.localScale = show ? Vector3.one : Vector3.zero;
                _buttonBackground.raycastTarget = show;
                GameObjectUtils.SafeSetActive(gameObject, show);
                return;
            }

            PlayShowHideAnimation(show, delay);
        }

        public void OnButtonClicked()
        {
            // Clicks on a button that is not active in the hierarchy are ignored.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            if (_locked)
            {
                PlayUnlockAnimation();
                return;
            }

            _onClick.SafeInvoke(_multiplierSettings);
        }

        private void PlayUnlockAnimation()
        {
            // A second click while the animation is running is ignored, so the sequences are never
            // restarted halfway through.
            if (_isPlayingLockedAnimation)
            {
                return;
            }

            _isPlayingLockedAnimation = true;

            // On later plays the already built show sequence, with its hide step, is replayed.
            if (_showLockedSequence != null)
            {
                _showLockedSequence.Restart();
            }
            else
            {
                // The lock's starting X is captured only on the first build, so the hide step
                // always returns it to this position.
                float originalXPosition = _lockIconHolder.localPosition.x;

                _showLockedSequence = DOTween.Sequence();
                _showLockedSequence.SetRecyclable(true);
                _showLockedSequence.SetAutoKill(false);
                // Every show tween starts at 0. With a fade of 0.3 and a fade-in delay of 0.2, the
                // unlock text finishes appearing at 0.5.
                _showLockedSequence.Insert(0f, _buttonTextGroup.DOFade(0f, _lockAnimationFadeDuration));
                _showLockedSequence.Insert(0f, _lockIconHolder.DOScale(_lockAnimationScale, _lockAnimationFadeDuration)
                    .SetEase(_lockScaleAnimationCurve));
                _showLockedSequence.Insert(0f,
                    _lockIconHolder.DOLocalMoveX(_lockNewLocation.localPosition.x, _lockAnimationFadeDuration));
                _showLockedSequence.Insert(0f,
                    _unlockText.DOFade(1f, _lockAnimationFadeDuration).SetDelay(_lockAnimationFadeInDelay));


                // Auto-kill is off and recycling is on for both sequences, so they survive
                // completion and can be restarted.
                _hideLockedSequence = DOTween.Sequence();
                _hideLockedSequence.SetRecyclable(true);
                _hideLockedSequence.SetAutoKill(false);
                _hideLockedSequence.Insert(0f, _unlockText.DOFade(0f, _lockAnimationFadeDuration));
                _hideLockedSequence.Insert(0f, _lockIconHolder.DOScale(_lockAnimationScale, _lockAnimationFadeDuration)
                    .SetEase(_lockScaleAnimationCurve));
                _hideLockedSequence.Insert(0f,
                    _lockIconHolder.DOLocalMoveX(originalXPosition, _lockAnimationFadeDuration));
                _hideLockedSequence.Insert(0f,
                    _buttonTextGroup.DOFade(1f, _lockAnimationFadeDuration).SetDelay(_lockAnimationFadeInDelay));
                _hideLockedSequence.Pause();

                // The hide sequence runs after the reverse-delay interval. With the values above
                // and a 1.0 delay, hiding runs from 1.5 to 2.0.
                _showLockedSequence.AppendInterval(_lockAnimationReverseDelay).Append(_hideLockedSequence.Play());

                // Rewinding both sequences and clearing the flag returns the button to its
                // pre-click look and allows the animation to play again.
                _hideLockedSequence.OnComplete(
                    () =>
                    {
                        _showLockedSequence.Rewind(true);
                        _hideLockedSequence.Rewind(true);
                        _isPlayingLockedAnimation = false;
                    });
            }
        }

        /// <summary>
        /// If the button is disabled mid-animation, this resets both sequences and the flag, so the
        /// next click can play again.
        /// </summary>
        private void OnDisable()
        {
            if (_showLockedSequence == null)
            {
                return;
            }

            _isPlayingLockedAnimation = false;
            _showLockedSequence.Rewind(true);
            _hideLockedSequence.Rewind(true);
        }
        private void PlayShowHideAnimation(bool show, float delay)
        {
            int fromVal = show ? 0 : 1;
            int toVal = 1 - fromVal;

            // Raycasts are off for the whole tween, so the button cannot be clicked while it
            // scales.
            _buttonBackground.raycastTarget = false;
            _cachedTransform.localScale = new Vector3(fromVal, fromVal, fromVal);
            // The object is activated even when hiding, so the shrink animation is visible.
            GameObjectUtils.SafeSetActive(gameObject, true);
            var scaleTween = _cachedTransform.DOScale(toVal, SCALE_ANIMATION_DURATION).SetDelay(delay);
            // Only when the tween completes does the button become clickable and active, or
            // unclickable and inactive.
            scaleTween.OnComplete(() =>
            {
                _buttonBackground.raycastTarget = show;
                GameObjectUtils.SafeSetActive(gameObject, show);
            });
        }

        private void HandleEffects(string effectsString)
        {
            // Effect must not be null. Entries are split on ';' and are not trimmed, so an entry
            // with surrounding spaces matches no case.
            string[] effectsSplit = effectsString.Split(';');
            foreach (string e in effectsSplit)
            {
                HandleSingleEffect(e);
            }
        }

        private void HandleSingleEffect(string effect)
        {
            // Lowercasing makes the match case-insensitive; effects are only ever switched on
            // here, never off.
            effect = effect.ToLower();

            switch (effect)
            {
                case BEVEL_EFFECT:
                    for (int i = 0; i < _bevelEffect.Length; i++)
                    {
                        GameObjectUtils.SafeSetActive(_bevelEffect[i], true);
                    }

                    break;
                case SPARKLE_TYPE_EFFECT:
                    GameObjectUtils.SafeSetActive(_sparkleEffect, true);
                    break;
                case SPARKLE_SHINE_TYPE_EFFECT:
                    GameObjectUtils.SafeSetActive(_sparkleShineEffect, true);
                    // Moves the background color toward white by _shineBrightness; for example,
                    // 0.5 gives a color halfway between them. The background must already be set,
                    // which InitializeButton does before calling HandleEffects.
                    _shineImage.color = Color.Lerp(_buttonBackground.color, Color.white, _shineBrightness);
                    break;
                case NO_EFFECT:
                    break;
                // Unknown effect names are only logged, and no effect is applied for them.
                default:
                    JalsaVio.InternalLogger.Log(string.Format("Effect {0} does not exist for multiplier buttons", effect));
                    break;
            }
        }
    }
}
