/*
 * Shows the preloader's login controls and progress bar, raises OnSessionTypeSelect when
 * SelectSessionType is called, and fades the loading screen out. Reported progress only sets a
 * destination. Update then moves the slider each frame by the largest of a lerp step, a
 * minimum-speed step and a floor of destination minus _maxBehind. After the fade, each listed
 * image's sprite is cleared and unloaded, and then other unused assets are released.
 */
using System;
using BoardKings.Game;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.Preloader.UI
{
    public class PreloaderUIView : View, IScreenUIAdjustable
    {
        public event Action<BKSessionType> OnSessionTypeSelect;
        
        [SerializeField]
        private Image[] _unloadSpritesOnFadeout;
        
        [SerializeField]
        private float _fadeOutTime = 3f;

        [SerializeField]
        private CanvasGroup _loadingScreen;
        
        [SerializeField]
        private GameObject _loginControlsContainer;
        
        [SerializeField]
        private RectTransform[] _loginControlsRectTransforms;

        [SerializeField]
        private Slider _progressSlider;

        [SerializeField, Tooltip("Game object for hiding/showing the progrees bar")]
        private GameObject _progressSliderRoot;

        [Tooltip("The feed to the Lerp the progress bar moves by")]
        [SerializeField] private float _tweenLerpCoefficient = 1f;
        [Tooltip("The minimum movement speed at the start of the progress")]
        [SerializeField] private float _minMoveSpeedStart = 0.01f;
        [Tooltip("The minimum movement speed at the end of the progress")]
        [SerializeField] private float _minMoveSpeedEnd = 0f;
        [Tooltip("Maximum amount of behind we allow")]
        [SerializeField] private float _maxBehind = 0.1f;

        /// <summary>
        /// Only ever increases, because SetProgressSliderValueImmediate keeps the maximum of the
        /// old and new values.
        /// </summary>
        private float _destinationValue;

        private void Update()
        {
            var t = Mathf.Lerp(_progressSlider.value, _destinationValue, _tweenLerpCoefficient * Time.deltaTime);
            // The minimum speed falls from _minMoveSpeedStart at value 0 to _minMoveSpeedEnd at
            // value 1. While it is above zero it can carry the bar slightly past the destination.
            var m = _progressSlider.value + Mathf.Lerp(_minMoveSpeedStart, _minMoveSpeedEnd, _progressSlider.value) * Time.deltaTime;
            // Example with the defaults: value 0.2, destination 0.5 and deltaTime 0.02 give a lerp
            // result of 0.206 and a minimum-speed result of 0.20016. The floor of 0.4 is the
            // largest, so the bar jumps to 0.4.
            _progressSlider.value = Mathf.Max(t, m, _destinationValue - _maxBehind);
        }

        public void SetProgressSliderVisibility(bool value)
        {
            _progressSliderRoot.SetActive(value);
        }

        public void SetProgressSliderValue(float value)
        {
            SetProgressSliderValueImmediate(value);
        }

        public void FadeOut(Action onEnd = null)
        {
            StartCoroutine(FadeOutCoroutine(onEnd));
        }
        
        public void SetProgressSliderValueImmediate(float value)
        {
            // Any positive progress makes the bar visible, even if it was hidden.
            if (value > 0)
            {
                SetProgressSliderVisibility(true);
            }

            // At 1 or more the slider is set directly instead of waiting for the smoothing to
            // catch up.
            if (value >= 1)
            {
                _progressSlider.value = value;
            }

            _destinationValue = Mathf.Max(value, _destinationValue);
            // Runs one smoothing step at once, using the current frame's deltaTime.
            Update();
        }

        public void ShowLoginSelectionControls()
        {
            _loginControlsContainer.SetActive(true);
        }
        
        public void HideLoginSelectionControls()
        {
            _loginControlsContainer.SetActive(false);
        }

        /// <summary>
        /// Entry point for the session buttons; it raises OnSessionTypeSelect, to which the
        /// mediator is subscribed.
        /// </summary>
        public void SelectSessionType(BKSessionType sessionType)
        {
            OnSessionTypeSelect.SafeInvoke(sessionType);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            foreach (var rectTransform in _loginControlsRectTransforms)
            {
                // Divides the current scale, so each further call shrinks the controls again.
                rectTransform.localScale /= canvasScreenManager.GoldenAspectRatio;
            }
        }

        private System.Collections.IEnumerator FadeOutCoroutine(Action onEnd)
        {
            var elapsed = 0f;
            var startTime = Time.time;
            do
            {
                // Elapsed time is capped at _fadeOutTime, so the last frame sets the alpha to
                // exactly 0. The do-while applies at least one alpha before the first yield.
                elapsed = Mathf.Min(_fadeOutTime, Time.time - startTime);
                float fadeAlpha = 1f - elapsed / _fadeOutTime;
                _loadingScreen.alpha = fadeAlpha;
                yield return null;  
            }
            while (elapsed < _fadeOutTime);
            
            // The callback runs before the sprites are unloaded.
            onEnd.SafeInvoke();
            
            foreach (var spriteHolder in _unloadSpritesOnFadeout)
            {
                var sprite = spriteHolder.sprite;
                // The image's reference is cleared before Resources.UnloadAsset, so the image no
                // longer holds the unloaded sprite.
                spriteHolder.sprite = null;
                Resources.UnloadAsset(sprite);
            }

            Resources.UnloadUnusedAssets();
        }
    }
}
