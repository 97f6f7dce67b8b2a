/*
 * Queues a post-login step when the login response carries upgrade perk popup data. When run, the
 * step dispatches PreLevelUpSignal, hides the main UI, moves the camera to the town hall zoom data
 * and, once the camera reports it is finished, fires LevelUpSignal with the perk data and a
 * promise. The step signals done when the level-up flow resolves that promise.
 */
using BoardKings.Game.StartupSequence.Context;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Board;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Signals;
using BoardKings.GUI.MainPanel.Signals;
using RSG;
using BoardKings.StartupSequence.Commands;
using BoardKings.GUI.MainPanel;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class OpenLevelUpPopupStartupCommand : BasePostLoginSequenceItemCommand
    {
        #region members
        /// <summary>
        /// Created in Execute and passed to LevelUpSignal as CallbackPromise. Its resolution ends
        /// this step.
        /// </summary>
        private Promise _levelupPromise;

        #endregion members
        #region Constructor
        public OpenLevelUpPopupStartupCommand()
        {
        }
        #endregion Constructor

        #region Dependencies
        [Inject]
        public LoginContext LoginContext { get; private set; }
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ITownHallService TownHallService { get; private set; }

        [Inject]
        public IPostLoginSequencer PostLoginSequencer { get; private set; }

        [Inject]
        public PreLevelUpSignal PreLevelUpSignal { get; private set; }

        [Inject]
        public LevelUpSignal LevelUpSignal { get; private set; }

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        #endregion Dependencies

        #region command

        public override void Execute()
        {
            bool showLevelUp = LoginContext.LoginResponse.UpgradePerkPopupData != null;
            
            if (showLevelUp)
            {
                // The promise and the town hall are prepared when the step is queued, so both
                // exist before the sequencer calls Run.
                _levelupPromise = new Promise();
                TownHallService.PrepareTownhall();
                PostLoginSequencer.AddToSequence(this);
            }
        }

        public override void Run()
        {

            ZoomIn();
            // NotifyDone waits on the level-up promise, not the camera, so the step lasts until
            // the level-up flow resolves CallbackPromise.
            _levelupPromise.Then(NotifyDone);
        }

        #endregion command

        private void ZoomIn()
        {
            PreLevelUpSignal.Dispatch();
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(false, false, false));
            ZoomCameraOnTownHall().Then(FireUpLevelPopup);
        }

        private void FireUpLevelPopup()
        {
            LevelUpSignal.Dispatch(new LevelUpSignalContext()
            {
                PerksData = LoginContext.LoginResponse.UpgradePerkPopupData,
                CallbackPromise = _levelupPromise
            });
        }

        private IPromise ZoomCameraOnTownHall()
        {
            Promise cameraMovementPromise = new Promise();
            MoveCameraData townHallData = BoardModel.GetTownHallCameraZoomData();
            // The one-shot listener is added before the move is dispatched, so a finish signalled
            // during the dispatch still resolves the promise, and later camera moves do not
            // resolve it again.
            GameCameraService.MoveCameraFinished.AddOnce(cameraMovementPromise.Resolve);
            GameCameraService.MoveCameraToPosition.Dispatch(townHallData);
            return cameraMovementPromise;
        }
    }
}
