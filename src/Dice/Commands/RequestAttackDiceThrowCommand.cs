/*
 * Starts an attack throw request, blocking it only when the player is jailed and has no energy. In
 * that case it starts the not-enough-rolls flow, reports that status and returns without
 * contacting the server. Otherwise it reports the player as moving and asks the game server for an
 * attack throw.
 */
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GUI.News.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using DataObjects.Player.Data;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    /// <summary>
    /// Asks the server to throw the dice on an opponent's board.
    /// </summary>
    public class RequestAttackDiceThrowCommand : Command
    {
        #region Properties

        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        [Inject]
        public IResourcesModel ResourcesModel { get; set; }
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public StartNotEnoughRollsSignal StartNotEnoughRollsSignal { get; private set; }

        [Inject]
        public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }
        #endregion

        #region Public Methods
        public override void Execute()
        {
            // handle jail - min request dice throw 1
            if (PlayerModel.IsInJail && ResourcesModel.Energy <= 0)
            {
                StartNotEnoughRollsSignal.Dispatch();
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.NotEnoughRolls);
                return;
            }

            // Outside jail no energy check is made here, so a player with 0 energy still sends the
            // request.
            ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.PlayerMoving);
            GameServerMediatorService.RequestAttackThrowDice();
        }
        #endregion
    }
}
