/*
 * Passes the injected travel request unchanged to the game server service, and does nothing else
 * with it.
 */
using BoardKings.Game.Communication;
using BoardKings.Mingleboard.Data;
using strange.extensions.command.impl;

namespace BoardKings.Mingleboard.Commands
{
    public class RequestGoToBoardCommand : Command
    {
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public RequestGoToBoardData ParamRequestGoToBoardData { get; private set; }

        public override void Execute()
        {
            GameServerMediatorService.RequestGoToBoard(ParamRequestGoToBoardData);
        }
    }
}
