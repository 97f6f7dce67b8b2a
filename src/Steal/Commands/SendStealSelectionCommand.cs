/*
 * Sends the chosen steal index to the game server and keeps the command alive until the reply
 * arrives. The reply is stored in StealContext for the result and post-steal commands to read.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.Steal.Communication;
using BoardKings.Steal.Context;
using strange.extensions.command.impl;
using strange.extensions.promise.api;

namespace BoardKings.Steal.Commands
{
    public class SendStealSelectionCommand : Command
    {
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public StealContext StealContext { get; private set; }

        public override void Execute()
        {
            // Retained because the reply arrives asynchronously; each callback below releases it.
            Retain();
            var responsePromise = GameServerMediatorService.RequestStealFromKing(StealContext.SelectedIndex);
            // A failed request fails the command and releases it so the flow does not stall.
            responsePromise.Then(OnStealResponse);
            responsePromise.Fail(OnStealFailed);
        }

        private void OnStealFailed(Exception exception)
        {
            Fail();
            Release();
        }

        private void OnStealResponse(ServerResponseSteal response)
        {
            StealContext.ServerResponseSteal = response;
            Release();
        }
    }
}
