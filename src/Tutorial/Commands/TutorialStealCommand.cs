/*
 * Runs the tutorial steal step. It turns on the steal screen timeout and the question mark jiggle,
 * and when the steal flow ends it turns them off and releases. During the first dice throw it
 * counts down the steps from the dice sum and reveals the diamonds display when one step remains.
 */
using System.Linq;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Steal;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Steal.Signals;
using BoardKings.Game.DisplayManager;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialStealCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public StealFlowEndedSignal StealFlowEndedSignal { get; private set; }
        [Inject] public PlayerSteppedSignal PlayerSteppedSignal { get; private set; }
        [Inject] public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }

        private int _stepsCounter = 0;

        #region Internal

        protected override void InternalExecute()
        {
            Retain();
            DisplayManager.UseDisplayer<IStealDisplayer>(this, displayer =>
            {
                displayer.ShouldTimeOut = true;
                displayer.ShouldJiggleQuestionMarks = true;
            });
            StealFlowEndedSignal.AddOnce(OnStealEnded);
            StartDiceFlowSignal.AddOnce(OnStartFirstMove);
            WaitForMoves(1, OnFirstMoveFinished,true);
        }

        /// <summary>
        /// Sums the dice for the first throw, for example 3 and 4 give 7, then starts listening to
        /// each step.
        /// </summary>
        private void OnStartFirstMove(ServerResponseDiceThrow serverResponseDiceThrow)
        {
            _stepsCounter = serverResponseDiceThrow.DiceResults.Sum(b => b);
            PlayerSteppedSignal.AddListener(OnPlayerSteppedFirstMove);
        }

        /// <summary>
        /// With 7, steps one to five take the counter from 6 down to 2. The sixth step brings it to
        /// 1, which shows the diamonds and stops the listener. A sum of 1 reveals them on the first
        /// step.
        /// </summary>
        private void OnPlayerSteppedFirstMove(PlayerStepMoveData moveData)
        {
            _stepsCounter--;
            if (_stepsCounter > 1)
            {
                return;
            }
            PlayerSteppedSignal.RemoveListener(OnPlayerSteppedFirstMove);
            ShowPremiumCurrency();
        }

        private void OnFirstMoveFinished()
        {
            // Waits one more move with no callback. The command ends only through OnStealEnded.
            WaitForMoves(1, null,true);
        }

        private void ShowPremiumCurrency()
        {
            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer =>
            {
                displayer.ShowHideCurrencyDisplay(CurrencyDisplayType.Diamonds, true);
            });
        }

        private void OnStealEnded()
        {
            DisplayManager.UseDisplayer<IStealDisplayer>(this, displayer =>
            {
                displayer.ShouldTimeOut = false;
                displayer.ShouldJiggleQuestionMarks = false;
            });
            Release();
        }

        #endregion

        #region Skip

        /// <summary>
        /// Skipping only reveals the diamonds display.
        /// </summary>
        protected override void SkipStep()
        {
            ShowPremiumCurrency();
        }

        #endregion
    }
}
