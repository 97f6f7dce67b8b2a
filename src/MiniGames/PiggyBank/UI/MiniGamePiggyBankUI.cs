/*
 * Slider overlay for the piggy bank game. It is parented into a canvas with a vertical offset,
 * exposes the raw slider value and a win percent clamped to a configured range, and on each click
 * raises OnClick and then tweens itself upward out of view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using MideRel.Extensions;
using System;
using DG.Tweening;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;


namespace BoardKings.MiniGames.PiggyBank.UI
{
    public class MiniGamePiggyBankUI : MonoBehaviour, IPointerClickHandler
    {
        private const float TWEEN_UP_DISTANCE = 600;
        private const float TWEEN_UP_TIME = 0.8f;
        private const float TWEEN_UP_DELAY = 0.8f;

        [SerializeField]
        private float _minWinValue;
        [SerializeField]
        private float _maxWinValue;
        [SerializeField]
        private MiniGamePiggyBankSlider _miniGameSlider;

        public event Action OnClick;

        public float SliderValue
        {
            get { return _miniGameSlider.Value; }
            set { _miniGameSlider.Value = value; }
        }

        public float WinPercent
        {
            // Example: with a minimum of 0.1 and a maximum of 0.9, a slider at 0.95 gives 0.9 and
            // a slider at 0.05 gives 0.1.
            get { return Mathf.Clamp(SliderValue, _minWinValue, _maxWinValue); }
        }

        public void PutInCanvas(Canvas parentCanvas, float yPositionOffset)
        {
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.SetParent(parentCanvas.transform, false);
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = new Vector3(0, yPositionOffset, 0);

            // Stretching the anchors from zero to one makes the rect fill the parent canvas.
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.localRotation = Quaternion.identity;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Listeners are notified before the exit tween starts.
            OnClick.SafeInvoke();

            TweenOut();
        }

        private void TweenOut()
        {
            var posToTo = new Vector3(transform.localPosition.x, transform.localPosition.y + TWEEN_UP_DISTANCE, transform.localPosition.z);
            // After a 0.8-second delay, the UI moves 600 units up over 0.8 seconds with
            // ease-in-back; every click starts another tween from the current position.
            Vector3JellyTween.Play<MoveTween>(gameObject, posToTo, TWEEN_UP_TIME, Easing.EaseType.easeInBack, TWEEN_UP_DELAY, true).PlayOnStart = true;
        }
    }
}
