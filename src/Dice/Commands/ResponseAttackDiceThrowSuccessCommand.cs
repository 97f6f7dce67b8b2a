/*
 * Handles a successful attack throw response by loading any news it carries, then starting the
 * attack dice flow with the same response.
 */
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.GUI.News.Signals;
using DataObjects.Player.Data;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    public class ResponseAttackDiceThrowSuccessCommand : Command
    {
        #region Properties

        [Inject]
        public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }

        [Inject]
        public ServerResponseAttackThrowDice ParamServerResponseAttackThrowDice { get; private set; }

        [Inject]
        public LoadNewsSignal LoadNewsSignal { get; set; }

        #endregion

        #region Public Methods
        public override void Execute()
        {
            // Null or empty news skips loading, and the flow starts either way, always after any
            // news has been dispatched.
            if (!ParamServerResponseAttackThrowDice.News.IsNullOrEmpty())
            {
                LoadNewsSignal.Dispatch(ParamServerResponseAttackThrowDice.News, false);
            }
            StartAttackDiceFlowSignal.Dispatch(ParamServerResponseAttackThrowDice);
        }
        #endregion
    }
}
