using BoardKings.Game.Communication;
using BoardKings.Steal.Communication;
using BoardKings.Steal.Context;
using strange.extensions.command.impl;
using strange.extensions.promise.api;

namespace BoardKings.Steal.Commands
{
    /// <summary>
    /// Sends the chosen index to the server. Retain keeps the command sequence waiting for the
    /// reply.
    /// </summary>
    public class SendStealSelectionCommand : Command
    {
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public StealContext StealContext { get; private set; }

        public override void Execute()
        {
            Retain();
            var responsePromise = GameServerMediatorService.RequestStealFromKing(StealContext.SelectedIndex);
            // There is no rejection handler, so a failed request leaves the command retained and
            // the flow stalls.
            responsePromise.Then(OnStealResponse);
        }

        private void OnStealResponse(ServerResponseSteal response)
        {
            StealContext.ServerResponseSteal = response;
            Release();
        }
    }
}
