/*
 * Supplies the transition variant of the dice flow by overriding the steps declared by
 * BaseDiceFlowCommand. It shows the dice from TransitionThrowDiceResponse and moves the player
 * with the base class's _movePlayerPromise. When the move finishes, it credits the resources
 * earned on the last move step, deferring the credit when keys were earned. FlowEnded announces
 * the results and the Landed event before handing back to the base class.
 */
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.GUI.Signals;
using BoardKings.LayoutTransition.Data;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;

namespace BoardKings.Dice.Commands
{
    public class TransitionDiceFlowCommand : BaseDiceFlowCommand
    {
        /// <summary>
        /// Delay, in seconds, given to DelayedDispatcher before crediting resources from a step
        /// that earned keys.
        /// </summary>
        private const float COINS_DELAY = 2.5f;

        #region Injected

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        /// <summary>
        /// INJECTED in <see cref="BKContext.mapInjections"/>
        /// </summary>
        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; private set; }

        /// <summary>
        ///  INJECTED in <see cref="BKContext.mapInjections"/> from
        ///  <see cref="CoroutineManager.DoPlayerMove(Promise{ThrowDiceFlowData}, ServerResponseDiceThrow)"/>
        /// </summary>
        [Inject]
        public TransitionMovePlayerSignal MovePlayerSignal { get; private set; }

        [Inject]
        public TransitionMovePlayerFinishedSignal TransitionMovePlayerFinishedSignal { get; private set; }

        [Inject]
        public DiceFlowEndedSignal DiceFlowEndedSignal { get; set; }

        /// <summary>
        /// INJECTED in <see cref="BKContext.mapInjections"/> from
        /// <see cref="CoroutineManager.DoPlayerMove(Promise{ThrowDiceFlowData}, ServerResponseDiceThrow)"/>
        /// </summary>
        [Inject]
        public TransitionThrowDiceResponse ParamThrowDiceResponse { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        #endregion

        protected override void ShowDice()
        {
            ShowDiceThrowSignal.Dispatch(ParamThrowDiceResponse.DiceResults);
        }

        protected override void MovePlayer()
        {
            // Passes the base class's _movePlayerPromise along with the response, so whoever
            // handles the move receives the same promise the base flow holds.
            MovePlayerSignal.Dispatch(ParamThrowDiceResponse, _movePlayerPromise);
        }

        protected override void OnPlayerFinishedMove()
        {
            // Sent before the move data is checked, so listeners are told the move finished even
            // when there is nothing to credit.
            TransitionMovePlayerFinishedSignal.Dispatch();

            // Without move data or steps there is no last step to read, so no resources are
            // credited.
            if (ParamThrowDiceResponse.MoveData == null || ParamThrowDiceResponse.MoveData.Steps.IsNullOrEmpty())
            {
                return;
            }
            
            var lastStep = ParamThrowDiceResponse.MoveData.Steps.GetLast();
            // Only the last step's ResourcesEarned is applied. When it includes keys, the whole
            // credit is deferred by COINS_DELAY; otherwise it is applied at once.
            if (lastStep.ResourcesEarned.Keys > 0)
            {
                DelayedDispatcher.Dispatch(
                    () => { ResourcesModel.ModifyResources(lastStep.ResourcesEarned); },
                    COINS_DELAY);
            }
            else
            {
                ResourcesModel.ModifyResources(lastStep.ResourcesEarned);
            }
        }

        /// <summary>
        /// Publishes the dice results and the Landed event before calling the base FlowEnded, so
        /// both go out before the base class finishes the flow.
        /// </summary>
        protected override void FlowEnded()
        {
            DiceFlowEndedSignal.Dispatch(ParamThrowDiceResponse.DiceResults);
            BKEventService.PublishEvent(Types.BKEventType.Landed);
            base.FlowEnded();
        }
    }
}
