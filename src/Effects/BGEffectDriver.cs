/*
 * Drives a background shader's gradient crossfade: one gradient sits in the current slot, the
 * incoming one in the next slot, and a transition float blends them. ChangeThemeEffect either
 * swaps the current gradient at once or runs a timed, curve-shaped blend to 1 and then promotes
 * the incoming gradient to current. Each new transition stops the running one and starts from the
 * blend value it left behind.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BGEffectDriver : MonoBehaviour
    {
        private const string MAIN_TEXTURE = "_Curr_Gradient";
        private const string SECONDARY_TEXTURE = "_Next_Gradient";
        private const string TRANSITION = "_Transition";
        private const string SPEED_SHADER_PARAMETER = "_Speed";

        //adjust to show animation
        [SerializeField] private float _transitionTime = 1f;
        /// <summary>
        /// Seconds waited after the next gradient is assigned before the blend starts moving.
        /// </summary>
        [SerializeField] private float _transitionDelay = 1f;

        //driver settings
        [SerializeField] private MeshRenderer _renderer;
        [SerializeField] private AnimationCurve _transitionCurve;
        [SerializeField] private bool _useSky;

        private Material _mat;
        private bool _isSet;

        private void Awake()
        {
            // Editing sharedMaterial changes every renderer using this material, not a
            // per-renderer copy; Awake must run before any other call, since each one uses _mat.
            _mat = _renderer.sharedMaterial;
        }

        public void SetTransitionAssets(ScriptableBGData skinData)
        {
            _mat.SetTexture(SECONDARY_TEXTURE, _useSky ? skinData.BackgroundGradient : skinData.TransitionGradient);
        }

        public void SetTransitionValue(ScriptableBGData skinData, float value)
        {
            StopAllCoroutines();
            StartCoroutine(ChangeEffectCoroutine(skinData, value));
        }

        public void ChangeThemeEffect(ScriptableBGData skinData, bool immediate = false)
        {
            StopAllCoroutines();
            // Until the first theme is set there is nothing to blend from, so the gradient goes
            // straight into the current slot.
            if (!_isSet || immediate)
            {
                _mat.SetTexture(MAIN_TEXTURE, _useSky ? skinData.BackgroundGradient : skinData.TransitionGradient);
                _mat.SetFloat(TRANSITION, 0f);
                _isSet = true;
            }
            else
                StartCoroutine(ChangeEffectCoroutine(skinData, 1f));
        }

        public void SetSpeed(float speed)
        {
            _mat.SetFloat(SPEED_SHADER_PARAMETER, speed);
        }

        private IEnumerator ChangeEffectCoroutine(ScriptableBGData skinData, float toValue)
        {
            var timePassed = 0f;
            // Starting from the current value lets an interrupted transition resume smoothly; e.g.
            // stopped at 0.4, a new run to 1 with curve output 0.5 writes 0.7.
            var fromValue = _mat.GetFloat(TRANSITION);
            _mat.SetTexture(SECONDARY_TEXTURE, _useSky ? skinData.BackgroundGradient : skinData.TransitionGradient);

            yield return new WaitForSeconds(_transitionDelay);

            while (timePassed < _transitionTime)
            {
                var ratio   = timePassed / _transitionTime;
                var value = _transitionCurve.Evaluate(ratio);
                value = Mathf.Lerp(fromValue, toValue, value);
                _mat.SetFloat(TRANSITION, value);

                timePassed += Time.deltaTime;
                yield return null;
            }

            //if we've reached there no need for the transition mask as this is "end"
            if (toValue == 1f)
            {
                _mat.SetTexture(MAIN_TEXTURE, _useSky ? skinData.BackgroundGradient : skinData.TransitionGradient);
                _mat.SetFloat(TRANSITION, 0f);
            }
        }
    }
}
