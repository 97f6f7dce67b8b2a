/*
 * Queues a post-login step that starts a pending party. This happens only when a party is pending,
 * the player is on their own board, and the player is not on the train. When run, the step listens
 * once for PartyEndedSignal and then starts the party, so the step completes only when the party
 * ends.
 */
using BoardKings.Board;
using BoardKings.PartyMode;
using BoardKings.PartyMode.Signals;
using BoardKings.StartupSequence.Commands;
using BoardKings.TrainSystem;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class OpenPartyPopupCommand : BasePostLoginSequenceItemCommand
    {
        #region Constructor
        public OpenPartyPopupCommand()
        {
        }
        #endregion Constructor

        #region Dependencies
        [Inject]
        public IPartyModeService PartyModeService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IPostLoginSequencer PostLoginSequencer { get; private set; }

        [Inject]
        public PartyEndedSignal PartyEndedSignal { get; private set; }
        #endregion Dependencies

        //-------------------------------------------------------------------------------------------------------------
        public override void Execute()
        {
            // Any one of these conditions is enough to skip the step. For example, a pending party
            // while the player is on the train queues nothing.
            if (PartyModeService.HasPartyPending == false 
                || BoardModel.IsOwnBoard == false
                || TrainSystemService.IsOnTrain)
            {
                return;
            }

            PostLoginSequencer.AddToSequence(this);
        }

        //-------------------------------------------------------------------------------------------------------------
        public override void Run()
        {
            KickStartParty();
        }

        //-------------------------------------------------------------------------------------------------------------
        private void KickStartParty()
        {
            // The one-shot listener is registered before StartParty, so an end signalled during
            // the start is not missed, and later parties do not call NotifyDone again.
            PartyEndedSignal.AddOnce(NotifyDone);
            PartyModeService.StartParty(null, null);
        }
    }
}
