/*
 * Forwards the move data from a transition dice throw response, together with the caller's
 * promise, to the signal that shows the player's move; this command never resolves the promise
 * itself.
 */
using BoardKings.LayoutTransition.Data;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;
using strange.extensions.promise.api;

namespace BoardKings.Player.Commands
{
    public class TransitionMovePlayerCommand : Command
    {
        #region Properties

        [Inject] public ShowTransitionPlayerMoveSignal ShowPlayerMoveSignal { get; private set; }

        [Inject] public TransitionThrowDiceResponse ParamThrowDiceResponse { get; private set; }

        [Inject] public IPromise ParamMovePlayerPromise { get; private set; }

        #endregion


        public override void Execute()
        {
            ShowPlayerMoveSignal.Dispatch(ParamThrowDiceResponse.MoveData, ParamMovePlayerPromise);
        }
    }
}
