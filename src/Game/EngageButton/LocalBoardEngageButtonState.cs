/*
 * Engage button state for the player's own board. It shows the energy bar and rolls info, and
 * every third frame it redraws the rolls label and bar fill from the energy and max energy
 * getters. A rise of more than one energy, or any change while an animation is already running, is
 * passed through a GradualUpdater instead of being shown at once. The label reads current over
 * max, or max over max plus the surplus when energy exceeds the maximum.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Player;
using BoardKings.Timing.Timer;
using Assets.Scripts.Utils.GUI;
using UnityEngine;
using MideRel.Extensions;
using strange.extensions.mediation.impl;

namespace BoardKings.Game.EngageButton
{
    public class LocalBoardEngageButtonState : BaseEngageButtonState
    {
        private const float CURRENCY_GRADUAL_CHANGE_DURATION = 0.7f;
        private const float GAINED_ENERGY_DELAY = 2f;

        /// <summary>
        /// {0:0} prints current energy unpadded and {1:00} pads max to two digits, so 5 and 30 give
        /// 5/30, and 5 and 8 give 5/08.
        /// </summary>
        private const string ROLL_FORMAT = "{0:0}/{1:00}";
        /// <summary>
        /// Used when energy exceeds the maximum, so 35 with a max of 30 gives 30/30 + 5.
        /// </summary>
        private const string EXTRA_ROLL_FORMAT = "{0}/{1} + {2}";

        private GradualUpdater _gradualUpdater;

        private Func<int> _currentEnergyGetter = null;
        private Func<int> _currentMaxEnergyGetter = null;

        /// <summary>
        /// These hold the values last drawn, and _lastMaxEnergy is 0 before the first draw.
        /// </summary>
        private int _lastMaxEnergy;
        private int _previousEnergy;
        private int _intermediateValue;
        private int _runningCoroutines = 0;

        public LocalBoardEngageButtonState(Action onPressHandler, Func<int> energyGetter, IReadOnlyCyclicTimer energyTimer,
            Func<int> maxEnergyGetter, ILocalPlayerService localPlayerService) :
            base(onPressHandler, EngageButtonVisualType.OwnBoard, localPlayerService)
        {
            _gradualUpdater = new GradualUpdater(GAINED_ENERGY_DELAY, CURRENCY_GRADUAL_CHANGE_DURATION, 0f);

            _currentMaxEnergyGetter = maxEnergyGetter;
            _currentEnergyGetter = energyGetter;
        }

        public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
        {
            base.OnEnter(engageButton, engageButtonView, previousState);
            engageButtonView.IsBarVisible = true;
            engageButtonView.IsRollsInfoVisible = true;
            engageButtonView.SetVisualState(EngageButtonVisualType.OwnBoard, engageButton.CurrentState.Immediately);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Sampling every third frame limits the getter and label work to frames whose count is
            // divisible by three.
            if (Time.frameCount % 3 == 0)
            {
                UpdateRollLabelText();
            }
        }

        private void UpdateRollLabelText()
        {
            int currentPlayerEnergy = _currentEnergyGetter.Invoke();
            int currentMaxEnergy = _currentMaxEnergyGetter.Invoke();

            if (currentPlayerEnergy == _previousEnergy && _lastMaxEnergy == currentMaxEnergy)
            {
                return;
            }

            // The first draw, or a max still at zero, is applied directly rather than counted up
            // from the zero defaults.
            if (_lastMaxEnergy == 0)
            {
                UpdateEnergy(currentPlayerEnergy, currentMaxEnergy);
            }
            else if ((currentPlayerEnergy != _previousEnergy &&
                     currentPlayerEnergy - _previousEnergy > 1) || _gradualUpdater.IsUpdating)
            {
                // Energy rising from 10 to 15 is animated, while a rise of exactly one or any drop
                // is drawn at once unless an animation is running. _intermediateValue starts at
                // the old energy, so the callback redraws only when the truncated animated value
                // moves to a new whole number.
                _intermediateValue = _previousEnergy;
                _gradualUpdater.UpdateResourceGradually(currentPlayerEnergy, _previousEnergy,
                    (value, done) =>
                    {
                        if (_intermediateValue != (int)value)
                        {
                            // The max captured when this animation started is used for every step.
                            UpdateEnergy((int)value, currentMaxEnergy);
                            _intermediateValue = (int)value;
                        }
                    });
            }
            else
            {
                UpdateEnergy(currentPlayerEnergy, currentMaxEnergy);
            }
            
            // Stored after the branch so the next comparisons use this draw's values; during an
            // animation _previousEnergy already holds the new energy.
            _previousEnergy = currentPlayerEnergy;
            _lastMaxEnergy = currentMaxEnergy;
        }

        private void UpdateEnergy(int currentEnergy, int currentMaxEnergy)
        {
            EngageButtonBarData barData = GetButtonBarData(currentEnergy, currentMaxEnergy);
            _view.SetBarData(barData);
        }

        private EngageButtonBarData GetButtonBarData(int currentEnergy, int maxEnergy)
        {
            string rollText;

            if (currentEnergy > maxEnergy)
            {
                rollText = string.Format(EXTRA_ROLL_FORMAT, maxEnergy, maxEnergy, (currentEnergy - maxEnergy));
            }
            else
            {
                rollText = string.Format(ROLL_FORMAT, currentEnergy, maxEnergy);
            }

            // Fill is capped at full, so 35 of 30 gives 1.0 and 12 of 30 gives 0.4.
            float barFill = Mathf.Min(maxEnergy, currentEnergy) / (float)maxEnergy;

            return new EngageButtonBarData(rollText, barFill);
        }
    }
}
