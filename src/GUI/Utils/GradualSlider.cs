/*
 * Slides a UI Slider toward a target value over _slideTime seconds, moving linearly from wherever
 * the slider currently is. SetValue returns a promise that resolves when the slide ends or when a
 * later SetValue call replaces it. GetValue reports the target, not the displayed value, so it is
 * final as soon as SetValue returns.
 */
using RSG;
using System.Collections;
using UnityEngine;

namespace BoardKings.GUI.Utils
{
    public class GradualSlider : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Slider _slider;
        [SerializeField] private float _slideTime;

        private float _targetValue;
        private Coroutine _slideRoutine;
        private Promise _slidePromise;

        public float GetValue()
        {
            return _targetValue;
        }

        public IPromise SetValue(float value, bool immediate = false)
        {
            // A superseded slide is stopped, and its promise is resolved.
            if (_slideRoutine != null)
            {
                StopCoroutine(_slideRoutine);
                _slideRoutine = null;
                var pendingPromise = _slidePromise;
                _slidePromise = null;
                pendingPromise?.Resolve();
            }

            _targetValue = value;

            if (immediate)
            {
                _slider.value = _targetValue;
                return Promise.Resolved();
            }

            var finishPromise = new Promise();
            _slidePromise = finishPromise;
            _slideRoutine = StartCoroutine(SlideRoutine(finishPromise));

            return finishPromise;
        }

        private IEnumerator SlideRoutine(Promise finishPromise)
        {
            float timePassed = 0;
            // Starting from the current position lets an interrupted slide carry on smoothly: a
            // slide from 0 to 1 stopped at 0.4 and then set to 0 moves from 0.4 to 0.
            float savedValue = _slider.value;

            while (timePassed < _slideTime)
            {
                float ratio = timePassed / _slideTime;
                _slider.value = Mathf.Lerp(savedValue, _targetValue, ratio);

                timePassed += Time.deltaTime;
                yield return null;
            }

            // The loop ends before the ratio reaches 1, so this line lands exactly on the target;
            // with a _slideTime of zero the loop is skipped and the slider snaps.
            _slider.value = _targetValue;
            // Fields are cleared before Resolve so that a SetValue made inside a resolve handler
            // finds no slide to replace.
            _slideRoutine = null;
            _slidePromise = null;
            finishPromise.Resolve();
        }
    }
}
