/*
 * Resumes a layout game operation left pending in the last login response, run as a post-login
 * sequence item. The command completes when the layout game reports that the operation is done.
 */
using BoardKings.LayoutGame.Signals;
using BoardKings.StartupSequence.Commands;
using BoardKings.Game.Communication;
using BoardKings.Game.Session;
using BoardKings.LayoutGame;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class StartPendingLayoutGameCommand : BasePostLoginSequenceItemCommand
    {
        [Inject] public ILayoutGameService LayoutGameService { get; private set; }
        [Inject] public IPostLoginSequencer PostLoginSequencer { get; private set; }
        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public LayoutGameOperationDoneSignal LayoutGameOperationDoneSignal { get; private set; }
        
        #region BasePostLoginSequenceItemCommand
        public override void Execute()
        {
            ServerResponseLogin loginResponse = SessionModel.LastLoginResponse;
            
            // Enqueued only when the layout game service is active and the response carries both
            // board layout game data and an operation.
            if(!LayoutGameService.IsActive || loginResponse.Board.LayoutGameData == null || loginResponse.LayoutGameOperation == null)
            {
                return;
            }
            
            PostLoginSequencer.AddToSequence(this);
        }

        public override void Run()
        {
            ServerResponseLogin loginResponse = SessionModel.LastLoginResponse;

            // Subscribed before the operation starts, so a done signal raised during the start is
            // not missed.
            LayoutGameOperationDoneSignal.AddOnce(NotifyDone);

            LayoutGameService.StartLayoutGameOperation(loginResponse.LayoutGameOperation, loginResponse.NumberOfCompletedMiniGames);
        }          

        #endregion
    }
}
