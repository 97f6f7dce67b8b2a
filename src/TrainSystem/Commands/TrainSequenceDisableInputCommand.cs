/*
 * Flags the player as on the train and dispatches a main UI visibility context of false, true,
 * false, the same context the initial local-board entry sends.
 */
using BoardKings.GUI.MainPanel.Signals;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceDisableInputCommand : Command
    {
        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        public override void Execute()
        {
            TrainSystemService.IsOnTrain = true;
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(false, true, false));
        }
    }
}
