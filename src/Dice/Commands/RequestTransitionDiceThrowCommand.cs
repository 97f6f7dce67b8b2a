/*
 * Asks the transition sequence service to throw the dice and reports the result as a status:
 * PlayerMoving when the service accepts the request, Cancelled when it returns false.
 */
using BoardKings.LayoutTransition;
using BoardKings.LayoutTransition.Data;
using BoardKings.Quests;
using BoardKings.Player;
using BoardKings.Layouts;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Dice.Signals;

namespace BoardKings.Dice.Commands
{
    public class RequestTransitionDiceThrowCommand : strange.extensions.command.impl.Command
    {
        #region Properties

        [Inject]
        public ITransitionSequenceService TransitionSequenceService { get; private set; }

        [Inject]
        public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }
        #endregion

        #region Public Methods
        public override void Execute()
        {
            if (TransitionSequenceService.RequestDiceThrow())
            {
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.PlayerMoving);
            }
            else
            {
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.Cancelled);
            }
        }
        #endregion
    }
}
