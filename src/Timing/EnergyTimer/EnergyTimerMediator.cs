/*
 * Each frame, once the player is initialized and out of the tutorial, it checks whether the energy
 * timer has completed a cycle. If so, it adds one refill capped at the player's maximum, rebases
 * the timer and dispatches LocalTimerFinishedCountingSignal.
 */
using System;
using BoardKings.Player;
using BoardKings.Economy;
using strange.extensions.mediation.impl;
using BoardKings.Game.Signals;
using BoardKings.LoginSettings;

namespace BoardKings.Timing.EnergyTimer
{
	public class EnergyTimerMediator : Mediator
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public LocalTimerFinishedCountingSignal LocalTimerFinishedCountingSignal { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        private int EnergyRefillTickAmount
        {
            get { return LoginSettingsModel.EnergySettings.EnergyRefillAmount; }
        }

        private void Update()
        {
            if (!PlayerModel.IsInitialized)
            {
                return;
            }

            if (PlayerModel.IsOnTutorial)
            {
                return;
            }

            // Each Update adds at most one refill, however large CyclesSinceBase is.
            if (PlayerModel.EnergyTimer.CyclesSinceBase > 0)
            {
                int newEnergy = (ResourcesModel.Energy + EnergyRefillTickAmount);

                // Energy at or above the cap is left unchanged, yet the timer still rebases and
                // the signal still fires. Energy 28 with refill 5 and maximum 30 gives 30.
                if (ResourcesModel.Energy < PlayerModel.FinalMaxEnergy)
                {
                    int energyToSet = Math.Min(newEnergy, PlayerModel.FinalMaxEnergy);

                    ResourcesModel.SetEnergy(energyToSet, true);
                }

                PlayerModel.EnergyTimer.ResetBase(DateTime.UtcNow - PlayerModel.EnergyTimer.TimeSinceLastTick);

                LocalTimerFinishedCountingSignal.Dispatch();
            }
        }
	}
}
