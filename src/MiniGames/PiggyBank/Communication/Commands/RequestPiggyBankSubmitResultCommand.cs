/*
 * Command that forwards the injected mini-game result value to the game server mediator service as
 * a piggy bank result request.
 */
using BoardKings.Game.Communication;
using strange.extensions.command.impl;

namespace BoardKings.MiniGames.PiggyBank.Communication.Commands
{
    public class RequestPiggyBankSubmitResultCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public IGameServerMediatorService GameServerMediatorService
        {
            get;
            set;
        }

        [Inject]
        public float MiniGameResult
        {
            get;
            set;
        }

        public override void Execute()
        {
            // The float is passed through unchanged; this command does not validate or clamp it.
            GameServerMediatorService.RequestPiggyBankMiniGameResult(MiniGameResult);
        }
    }
}
