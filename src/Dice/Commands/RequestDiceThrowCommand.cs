/*
 * Compares energy with the current multiplier before asking the server for a dice throw. It
 * reports a not-enough-rolls status and starts that flow when energy is short, and a moving status
 * before sending the request otherwise.
 */
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Services;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    /// <summary>
    /// Checks the player has enough rolls for the current multiplier and asks the server to throw the dice.
    /// </summary>
    internal class RequestDiceThrowCommand : Command
    {
        #region Properties
        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public IMultiplierService MultiplierService { get; set; }

        [Inject]
        public StartNotEnoughRollsSignal StartNotEnoughRollsSignal { get; private set; }

        [Inject]
        public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }
        #endregion

        #region Public Methods
        public override void Execute()
        {
            // Strictly-less comparison: with multiplier 5, energy 4 blocks the throw and energy 5
            // is enough.
            if (ResourcesModel.Energy < MultiplierService.CurrentMultiplier.Multiplier)
            {
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.NotEnoughRolls);
                StartNotEnoughRollsSignal.Dispatch();
                return;
            }

            // The moving status goes out before the server request.
            ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.PlayerMoving);
            GameServerMediatorService.RequestThrowDice();
        }
        #endregion
    }
}
