/*
 * View for the out-of-videos popup with three setters the mediator calls each frame: one toggles
 * the play button object, one toggles the timer row, and one writes the countdown text.
 */
using System;
using BoardKings.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupOutOfVideosView : PopupView
    {
        /// <summary>
        /// Hours, minutes and seconds with two digits each: a span of 2 h 5 min 9 s renders as
        /// "02:05:09", and whole days are not shown.
        /// </summary>
        private const string TIMER_FORMAT = "{0:00}:{1:00}:{2:00}";

        #region assign view prefabs

        [SerializeField]
        private Text _timerText;

        [SerializeField]
        private GameObject _timerContainerRow;

        [SerializeField]
        private GameObject _playVideoButton;

        #endregion

        private GameObject _timerTextGameObject;

        public void SetPlayButtonVisibility(bool isVisible)
        {
            _playVideoButton.SetActive(isVisible);
        }

        public void SetTimerVisible(bool isTimerVisible)
        {
            _timerContainerRow.SetActive(isTimerVisible);
        }

        public void SetTimerText(TimeSpan time)
        {
            _timerText.text = string.Format(TIMER_FORMAT, time.Hours, time.Minutes, time.Seconds);
        }
    }
}
