/*
 * Cycles Unity's global Time.timeScale through fixed speeds on each toggle from the view, and
 * shows the active multiplier on the view's label.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    public class TimeSpeedPanelMediator : Mediator
    {
        [Inject]
        public TimeSpeedPanelView MediatedTimeSpeedPanel { get; set; }

        private int _currentSpeedStepIndex;
        /// <summary>
        /// Cycle order is 1x, 2x, 5x, then 0.25x, then back to 1x.
        /// </summary>
        private readonly float[] _speedSteps = new[] { 1f, 2f, 5f, 0.25f };

        public override void OnRegister()
        {
            MediatedTimeSpeedPanel.OnToggledTimeSpeed.AddListener(() =>
            {
                _currentSpeedStepIndex++;
                _currentSpeedStepIndex = _currentSpeedStepIndex % _speedSteps.Length;
                var value = _speedSteps[_currentSpeedStepIndex];
                SetTimescale(value);
            });

            // For a new mediator the index is 0, so registering sets normal 1x speed and fills the
            // label.
            SetTimescale(_speedSteps[_currentSpeedStepIndex]);
        }

        private void SetTimescale(float timescale)
        {
            Time.timeScale = timescale;
            MediatedTimeSpeedPanel.SetTimeScale(timescale);
        }
    }
}
