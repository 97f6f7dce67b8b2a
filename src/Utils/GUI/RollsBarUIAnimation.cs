/*
 * Animates a rolls bar while the maximum rolls rise from OldMaxRolls to NewMaxRolls and the
 * current count gains the same amount. Play resets the animator, fires its Play trigger and starts
 * a coroutine. One frame later the coroutine checks the animator state. In the expected bar state,
 * it maps elapsed time onto a 95-frame timeline that drives the text and slider range until the
 * clip length passes. In any other state, it jumps straight to the final text. The promise
 * resolves in Stop. Set the three roll properties before calling Play.
 */
using System.Collections;
using MideRel.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    public class RollsBarUIAnimation : MonoBehaviour
    {
        private const string TEXT_FORMAT = "{0}/{1}";

        /// <summary>
        /// Frames 20 to 45 of the 95-frame timeline raise the displayed maximum;
        /// CHANGE_MAX_FRAME_COUNT is end minus start.
        /// </summary>
        private const int CHANGE_MAX_START_FRAME = 20;
        private const int CHANGE_MAX_END_FRAME = 45;
        private const int CHANGE_MAX_FRAME_COUNT = 25;

        /// <summary>
        /// Frames 80 to 95 add the increase in maximum to the displayed current rolls.
        /// </summary>
        private const int ADD_BONUS_START_FRAME = 80;
        private const int ADD_BONUS_END_FRAME = 95;
        private const int ADD_BONUS_FRAME_COUNT = 15;

        private const int FRAME_COUNT = 95;

        [SerializeField] private Slider _slider;
        [SerializeField] private Text _rollsText;

        [SerializeField] private Animator _animator;

        public int CurrentRolls { get; set; }
        public int NewMaxRolls { get; set; }
        public int OldMaxRolls { get; set; }

        private bool _playing;

        private Promise _animationPromise;
        private readonly int PLAY_TRIGGER_HASH = Animator.StringToHash("Play");

        public IPromise Play()
        {
            // A repeated call while playing returns the same pending promise instead of
            // restarting.
            if (_playing)
                return _animationPromise;

            _animationPromise = new Promise();

            // Rebind and Update(0) reset the animator, so the trigger starts the clip from its
            // beginning even after an earlier play.
            _animator.Rebind();
            _animator.Update(0);
            _animator.SetTrigger(PLAY_TRIGGER_HASH);

            UpdateRollsText(CurrentRolls, OldMaxRolls);

            _playing = true;
            StartCoroutine(UpdateRollsContiniously());

            return _animationPromise;
        }

        private void Stop()
        {
            if (_animationPromise != null)
                _animationPromise.Resolve();

            _playing = false;
        }

        private IEnumerator UpdateRollsContiniously()
        {
            // Waits one frame so the trigger has moved the animator into its state before the
            // state is read.
            yield return null;
            AnimatorStateInfo state = _animator.GetCurrentAnimatorStateInfo(0);

            if (state.IsName("LevelUp_Train_Bar") == false)
            {
                // Fallback shows the end result directly, for example 5/10 becoming 10/15 when the
                // maximum rises from 10 to 15.
                UpdateRollsText(CurrentRolls + (NewMaxRolls - OldMaxRolls), NewMaxRolls);
                Stop();

                yield break;
            }

            float time = 0;
            while (_playing)
            {
                UpdateRollsTextByFrame(time / state.length);

                // Stop is called on the tick where elapsed time passes the clip length; the loop
                // exits at its next check, after one more frame.
                if (time > state.length)
                    Stop();

                yield return null;
                time += Time.deltaTime;
            }
        }

        private void UpdateRollsTextByFrame(float normalizedTime)
        {
            // Example: normalized time 0.5 gives frame 47. At or past 1 the frame is pinned to 95
            // instead of wrapping to 0 through the modulo.
            int currentFrame = (normalizedTime >= 1f) ? FRAME_COUNT : (int) (FRAME_COUNT * normalizedTime) % FRAME_COUNT;

            float totalRollsChangeAlpha = (currentFrame - CHANGE_MAX_START_FRAME) / (float) CHANGE_MAX_FRAME_COUNT;
            totalRollsChangeAlpha = Mathf.Clamp01(totalRollsChangeAlpha);

            // Example: old max 10, new max 20, frame 30 gives alpha (30-20)/25 = 0.4, so the shown
            // maximum is 14.
            int newDisplayedMaxRolls = (int) ((NewMaxRolls - OldMaxRolls) * totalRollsChangeAlpha + OldMaxRolls);

            float addedRollsChangeAlpha = (currentFrame - ADD_BONUS_START_FRAME) / (float) ADD_BONUS_FRAME_COUNT;
            addedRollsChangeAlpha = Mathf.Clamp01(addedRollsChangeAlpha);

            // Example: current 5, increase 10, frame 87 gives alpha 7/15, about 0.467, so 9.67 is
            // truncated to 9 shown rolls.
            int newDisplayedRolls = (int) ((NewMaxRolls - OldMaxRolls) * addedRollsChangeAlpha + CurrentRolls);

            float deltaRolls = NewMaxRolls - OldMaxRolls;

            // Divides by the max increase; equal old and new maxima use a unit scale instead.
            float startRollsMaxFullValue = (deltaRolls != 0f) ? OldMaxRolls / deltaRolls : 1f;
            // Example: old 10, new 20 gives a start value of 1, growing by 10 times the maximum's
            // alpha.
            float currentRollsMaxFullValue = startRollsMaxFullValue + (deltaRolls * totalRollsChangeAlpha);

            float currentRollsValue = (float) newDisplayedRolls / (float) newDisplayedMaxRolls;

            // The range is currentRollsMaxFullValue wide and puts zero at currentRollsValue of the
            // way from min to max, so a slider value of zero reads as that fraction.
            _slider.minValue = -currentRollsValue * currentRollsMaxFullValue;
            _slider.maxValue = (1 - currentRollsValue) * currentRollsMaxFullValue;

            UpdateRollsText(newDisplayedRolls, newDisplayedMaxRolls);
        }

        private void UpdateRollsText(int available, int max)
        {
            _rollsText.text = string.Format(TEXT_FORMAT, available, max);
        }
    }
}
