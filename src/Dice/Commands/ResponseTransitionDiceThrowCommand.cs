/*
 * Hands a transition throw response straight to the transition dice flow. Execute only dispatches
 * the injected TransitionThrowDiceResponse on StartTransitionDiceFlowSignal. It makes no model
 * updates of its own, so anything the response changes must be applied by the flow that listens to
 * that signal.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Dice.Signals;
using BoardKings.Game.Communication;
using BoardKings.LayoutTransition.Data;
using BoardKings.Player;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.command.impl;
using UnityEngine;
using BoardKings.Player.Signals;

namespace BoardKings.Dice.Commands
{
    public class ResponseTransitionDiceThrowCommand : Command
    {
        #region Injected

        /// <summary>
        /// INJECTED in <see cref="BKContext.mapBindings"/>
        /// </summary>
        [Inject]
        public StartTransitionDiceFlowSignal StartTransitionDiceFlowSignal { get; private set; }

        /// <summary>
        /// INJECTED in <see cref="BKContext.mapInjections"/>
        /// </summary>
        [Inject]
        public TransitionThrowDiceResponse ParamThrowDiceResponse { get; private set; }

        #endregion
        
        public override void Execute()
        {
            StartTransitionDiceFlowSignal.Dispatch(ParamThrowDiceResponse);
        }
    }
}
