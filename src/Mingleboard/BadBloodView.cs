/*
 * Renders the revenge panel: two pairs of portrait images, a countdown text driven by a repeating
 * timer, and an animated close. Initilize must run before SetUpTimer, which needs both the timer
 * runner and the server time translator. The ticker stops when the countdown passes zero or when
 * the close animation finishes.
 */
using System;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils.Animation;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Mingleboard
{
    public class BadBloodView : View
    {
        /// <summary>
        /// Hours do not wrap at 24. A span of 25 h 1 min 1 s prints as 25:01:01, because TotalHours
        /// is cast to int.
        /// </summary>
        private const string REVENGE_TICKER_TEXT_FORMAT = "{0:00}:{1:00}:{2:00}";

        private static String CLOSE_BAD_BLOOD = "close";

        /// <summary>
        /// Hash of the animation state whose exit resolves the close promise.
        /// </summary>
        private static int BAD_BLOOD_ANIMATION_EXIT_HASH = Animator.StringToHash("BadBlood_Animation_Exit");

        [SerializeField]
        private GameObject _badBloodGameObject;

        [SerializeField]
        private Animator _badBloodGameAnimator;

        [SerializeField]
        private Image _remotePlayerImage;

        [SerializeField]
        private Image _remoteSmallPlayerImage;

        [SerializeField]
        private Image _playerImage;

        [SerializeField]
        private Image _smallPlayerImage;

        [SerializeField]
        private Text _timerText;

        private ITimerRunner _timeRunner;

        private IServerTimeTranslator _timeTranslator;

        private Timer _tickerTimer;

        /// <summary>
        /// Server-time end of the window, copied from the mediator on each SetUpTimer call.
        /// </summary>
        private long _revengeTimeEndTimeStamp;

        public void Initilize(IServerTimeTranslator serverTimeTranslator, ITimerRunner timerRunner)
        {
            _timeRunner = timerRunner;
            _timeTranslator = serverTimeTranslator;
        }

        /// <summary>
        /// Stopping first keeps a single ticker alive when the timer is set up again. The direct
        /// UpdateTimer call fills in the text before the first tick.
        /// </summary>
        public void SetUpTimer(long revengeTimeEndTimeStamp)
        {
            _revengeTimeEndTimeStamp = revengeTimeEndTimeStamp;

            StopTimer();

            _tickerTimer = _timeRunner.FireTimer(1f, (BaseTimer timer) => { UpdateTimer(); }, true, 0f, false);

            UpdateTimer();
        }

        private void UpdateTimer()
        {
            var revengeTimeSpan = TimestampUtil.GetTimeSpanBetweenServerTimeAndParam(_timeTranslator, _revengeTimeEndTimeStamp);

            // Once the end has passed, the running ticker is stopped and zeros are shown instead
            // of a negative span.
            if (revengeTimeSpan < TimeSpan.Zero && StopTimer())
            {
                _timerText.text = string.Format(REVENGE_TICKER_TEXT_FORMAT, 0, 0, 0);
                return;
            }

            _timerText.text = string.Format(REVENGE_TICKER_TEXT_FORMAT, (int)revengeTimeSpan.TotalHours, revengeTimeSpan.Minutes,
                revengeTimeSpan.Seconds);
        }

        /// <summary>
        /// Returns whether a ticker was running. It also nulls the field, so a second call returns
        /// false.
        /// </summary>
        public bool StopTimer()
        {
            if (_tickerTimer != null)
            {
                _tickerTimer.Stop();
                _tickerTimer = null;
                return true;
            }

            return false;
        }

        public void SetRemotePlayerImage(Sprite sprite)
        {
            _remoteSmallPlayerImage.sprite = sprite;
            _remotePlayerImage.sprite = sprite;
        }

        public void SetPlayerImage(Sprite sprite)
        {
            _playerImage.sprite = sprite;
            _smallPlayerImage.sprite = sprite;
        }

        /// <summary>
        /// Showing only activates the object, so the countdown must already be running from
        /// SetUpTimer.
        /// </summary>
        public void ShowBadBloodUI(bool show)
        {
            if (show)
            {
                _badBloodGameObject.SetActive(true);
            }
            else
            {
                // Hiding an inactive panel does nothing: no close trigger is set and no exit
                // promise is started.
                if (!_badBloodGameObject.activeSelf)
                {
                    return;
                }

                _badBloodGameAnimator.SetTrigger(CLOSE_BAD_BLOOD);
                var animationState = _badBloodGameAnimator.GetBehaviour<BasicAnimationState>();
                var exitPromise = animationState.GetExitPromise(BAD_BLOOD_ANIMATION_EXIT_HASH);

                // The object is deactivated and the ticker stopped only after the exit state's
                // promise resolves, so the close animation can play in full.
                exitPromise.Then(() =>
                {
                    _badBloodGameObject.SetActive(false);

                    StopTimer();
                });
            }
        }
    }
}
