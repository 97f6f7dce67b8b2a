using BoardKings.GUI.Trial;
using BoardKings.Utils.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Challenge
{
    /// <summary>
    /// Score counter animation: picks the single-point or multi-point clip and times the gradual
    /// update to match the delta.
    /// </summary>
    public class ChallengeCounterView : BaseTrialCounterView
    {
        #region Constants

        private const float SCORE_UPDATE_DELAY = 0f;                // No difference here, when the logic is called it doesn't take into account delta.

        private const float MAX_MULTIPLE_UPDATE_LOOPS = 3f;         // When receiving a delta larger than 3 (which is not expected), all delta will be dropped into a 3 loop animation.
        #endregion

        #region SerializeFields
        [SerializeField]
        private float _singlePointClipDuration;                     // Time it takes to run single score update clip, before clip blending.
        [SerializeField]
        private float _multiplePointsClipDuration;                  // Time it takes to run multiple scores update clip, before clip blending.

        [SerializeField]
        private AnimationClip _singlePointClip;                     // The clip that plays when there's only 1 point update to show.
        [SerializeField]
        private AnimationClip _multipliePointsClip;                 // The clip that plays when it receives more than 1 point.

        [SerializeField]
        private UnityEngine.Animation _scoreAnimation;                          // Animation component that controls score.
        #endregion

        private float _currentScoreDuration;

        #region Overrides
        protected override float ScoreChangeDuration
        {
            get { return _currentScoreDuration; }
        }

        protected override float ScoreChangeDelay
        {
            get { return SCORE_UPDATE_DELAY; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Score changes that arrive after the trial has ended are dropped.
        /// </summary>
        public override void UpdateScore(long newScore, long delta)
        {
            if (_trialEnded)
            {
                return;
            }

            // The clip and durations must be set before the base update starts, because the base
            // class reads ScoreChangeDuration.
            PrepareForScoreUpdate(delta);
            _scoreAnimation.SafePlayStop(true);
            base.UpdateScore(newScore, delta);
        }

        protected override void OnScoreDoneUpdating()
        {
            _scoreAnimation.SafePlayStop();
        }
        #endregion

        #region Private Methods
        private void PrepareForScoreUpdate(long delta)
        {
            // A delta of 1 or less, including zero or a negative value, uses the single-point
            // clip.
            var updatesMultipleScores = delta > 1;

            var clip = updatesMultipleScores ? _multipliePointsClip : _singlePointClip;
            _scoreAnimation.clip = clip;

            _currentScoreDuration = updatesMultipleScores ? _multiplePointsClipDuration : _singlePointClipDuration;

            // The loop count is capped at 3. For example, a delta of 10 with a 0.5 s clip gives a
            // total of 1.5 s, not 5 s.
            var loopCount = Mathf.Min(delta, MAX_MULTIPLE_UPDATE_LOOPS);

            _gradualUpdater.SetDelays(SCORE_UPDATE_DELAY, loopCount * _currentScoreDuration, _currentScoreDuration);
        }

        protected override void OnInitialize(Scriptables.ScriptableTournamentBundle visualConfiguration)
        {
            // Uses the single-point duration until the first score update chooses a clip.
            _currentScoreDuration = _singlePointClipDuration;
        }
        #endregion
    }
}
