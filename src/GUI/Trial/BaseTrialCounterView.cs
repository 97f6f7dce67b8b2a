/*
 * Drives a trial counter widget that shows a score and a countdown. Initialize applies colours and
 * an icon from a visual bundle and builds the score animator. After that, the timer methods and
 * score methods keep the two labels current. Timer updates set a shared _trialEnded flag that
 * makes later UpdateScore calls do nothing, and only Initialize clears it again. Button and panel
 * calls do no work themselves; they dispatch signals for listeners elsewhere. Subclasses hook in
 * through OnInitialize, OnScoreDoneUpdating and the two timing properties.
 */
using System;
using Assets.Scripts.Utils.GUI;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using BoardKings.Utils.GUI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial
{
    public abstract class BaseTrialCounterView : View, IUIPanel
    {
        private const string TIMER_ENDED_TEXT = "ENDED";
        
        /// <summary>
        /// Dispatched by ShowTrialClicked only while the counter is enabled through
        /// ShowHideCounter.
        /// </summary>
        public readonly Signal ShowTrialButtonPressedSignal = new Signal();
        public readonly Signal OnOpenRequestedSignal = new Signal();
        public readonly Signal OnCloseRequestedSignal = new Signal();

        [SerializeField]
        private Text _scoreLabel;
        [SerializeField]
        private Text _timerLabel;
        [SerializeField]
        private Image _timerBackground;
        [SerializeField]
        private Image _collectibleIcon;
        [SerializeField]
        private UnityEngine.Animation _timerAnimation;
        [SerializeField]
        private GameObject _counterGameObject;
        
        /// <summary>
        /// Created in Initialize, so Initialize has to run before UpdateScore.
        /// </summary>
        protected GradualUpdater _gradualUpdater;

        /// <summary>
        /// Holds the last score passed in, not the value currently on screen, because UpdateScore
        /// sets it to the target before the animation finishes.
        /// </summary>
        protected long _playerScore;
        protected bool _trialEnded;
        
        private bool _showTrialButtonEnabled = true;

        protected abstract float ScoreChangeDuration { get; }
        protected abstract float ScoreChangeDelay { get; }

        public void Initialize(ScriptableTournamentBundle visualConfiguration)
        {

            OnInitialize(visualConfiguration);

            _timerLabel.color = visualConfiguration.TimerTextColor;
            _timerBackground.color = visualConfiguration.TimerBackgroundColor;

            _collectibleIcon.sprite = visualConfiguration.CollectibleOutlinedSprite;

            // Leaves the timer label showing the ended text until ShowTimer or UpdateTimerLabel
            // writes a time.
            ResetLabels();

            // ScoreChangeDelay and ScoreChangeDuration are read only here, so values they return
            // later have no effect on the animation.
            _gradualUpdater = new GradualUpdater(ScoreChangeDelay, ScoreChangeDuration, 0f);
        }

        public void ShowTimer(TimeSpan timeTillEnd)
        {
            UpdateTimerLabel(timeTillEnd);

            _timerAnimation.SafePlayStop(true);
        }


        public void UpdateTimerLabel(TimeSpan timeTillEnd)
        {
            // Zero or negative remaining time counts as ended, and the flag stays set even if a
            // later call passes a positive time.
            if (timeTillEnd.TotalSeconds <= 0)
            {
                _trialEnded = true;
                _timerLabel.text = TIMER_ENDED_TEXT;
            }
            else
            {
                _timerLabel.text = StringFormattingUtils.ToTimerDisplayFormat(timeTillEnd, false);
            }
        }


        public void ResetPlayerScore(long playerScore)
        {
            _playerScore = playerScore;
            SetScore(_playerScore);
        }


        public virtual void UpdateScore(long newScore, long delta)
        {
            // Once the timer has ended, both the stored score and the label stay as they are;
            // ResetPlayerScore still writes both.
            if (_trialEnded)
            {
                return;
            }

            // The updater gets the new score and the previously stored score. Each reported value
            // is cast to long, dropping any fraction, and OnScoreDoneUpdating runs when the
            // updater reports done.
            _gradualUpdater.UpdateResourceGradually(newScore, _playerScore,
                (value, done) =>
                {
                    SetScore((long)value);
                    if (done)
                    {
                        OnScoreDoneUpdating();
                    }
                });
            // Stored at once, so a second call during an animation starts from this target. For
            // example, 100 then UpdateScore(150) then UpdateScore(180) passes 180 with 150, not
            // with the value on screen.
            _playerScore = newScore;
        }

        #region Buttons
        public void ShowHideCounter(bool show)
        {
            // The same flag gates ShowTrialClicked, so a hidden counter ignores clicks.
            _showTrialButtonEnabled = show;
            _counterGameObject.SafeSetActive(show);
        }

        public void ShowTrialClicked()
        {
            if (!_showTrialButtonEnabled)
            {
                return;
            }
            
            ShowTrialButtonPressedSignal.Dispatch();
        }

        /// <summary>
        /// The context argument is ignored, and the actual opening and closing are left to
        /// listeners of these signals.
        /// </summary>
        public void Open(object context)
        {
            OnOpenRequestedSignal.Dispatch();
        }

        public void Close(object context)
        {
            OnCloseRequestedSignal.Dispatch();
        }

        #endregion //buttons


        protected void SetScore(long score)
        {
            _scoreLabel.text = score.GetCommaCurrency();
        }


        protected virtual void OnInitialize(ScriptableTournamentBundle visualConfiguration)
        {
        }


        protected virtual void OnScoreDoneUpdating()
        {
        }


        private void ResetLabels()
        {
            // Writes whatever _playerScore holds, which is zero on the first Initialize unless
            // ResetPlayerScore ran earlier.
            SetScore(_playerScore);

            _timerLabel.text = TIMER_ENDED_TEXT;
            _trialEnded = false;
        }
    }
}
