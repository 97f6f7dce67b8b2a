using BoardKings.GUI.MainPanel.Signals;
using BoardKings.PartyMode;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceFinallyLeaveLocalBoardCommand : Command
    {
        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IPartyModeService PartyModeService { get; private set; }

        public override void Execute()
        {
            // Departs the train first, then restores the full main UI for the board the player
            // lands on.
            TrainSystemService.FinallyDepartTrainFromLocalBoard.Dispatch();
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(true, true, true));

            // PARTY MODE HACK:
            // Directly call incase the user travels back to their own board but
            // they don't have a PartyMode tile there (so nobody set the PartyMode music or particles manager).
            if (PartyModeService.HasPartyPending)
            {
                // Runs only when a party is pending, so a board without a party tile still starts
                // the party music and particles.
                PartyModeService.StartParty();
            }
        }
    }
}
