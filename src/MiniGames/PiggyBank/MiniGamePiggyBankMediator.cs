/*
 * Mediator that drives the piggy bank mini-game between its view, the server signals, the camera,
 * the engage button and local resources. When setup completes in interactive mode, it hides the
 * engage button and moves the camera. A tap stops the view and sends its float result as a
 * request. The server response sets the no-carrots flag, starts the hammer, plays the swing sound
 * and stores the response. The hammer hit shakes the camera, then shows the keys and applies the
 * gains after a delay. Post-cleanup signals that the game finished and, if interactive, restores
 * the camera and the engage button.
 */
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using BoardKings.Board;
using BoardKings.EngageButton;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.Logs;
using BoardKings.MiniGames.EngageButton;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.MiniGames.Signals;
using BoardKings.Player.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Utils.StrangeIOC;
using System.Collections;
using Utils.GUI;
using UnityEngine;

namespace BoardKings.MiniGames.PiggyBank
{
    public class MiniGamePiggyBankMediator : BaseMediator<MiniGamePiggyBankView>
    {
        private const string LOGGER_PREFIX = "MiniGamePiggyBank";
        /// <summary>
        /// Seconds between the hammer hit and the keys indicator with its resource change.
        /// </summary>
        private const float INDICATOR_DELAY_SECONDS = 1.4f;
        /// <summary>
        /// Scale passed to the indicator that shows the stolen keys.
        /// </summary>
        private const float CARROT_INDICATOR_SCALE_FACTOR = 2.0f;

        /// <summary>
        /// Holds the latest server response until the delayed indicator uses it; null means nothing
        /// is waiting to be shown or applied.
        /// </summary>
        private ServerResponsePiggyBankMiniGame _lastResponse = null;
        /// <summary>
        /// The state pushed on setup; the same reference is popped on cleanup.
        /// </summary>
        private IEngageButtonState _currentEngageButtonState;
        
        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IEngageButtonService EngageButtonService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public ResponsePiggyBankMiniGameResultSignal ResponsePiggyBankMiniGameResultSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public RequestPiggyBankMiniGameResultSignal RequestPiggyBankMiniGameResultSignal { get; private set; }

        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        [Inject]
        public IMainUICanvas MainUICanvas { get; private set; }
        
        [Inject]
        public MiniGameFinishedSignal MiniGameFinishedSignal { get; set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        
        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        /// <summary>
        /// Runs after injection and gives the view its logger and screen manager before requesting
        /// the engage button release.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            MediatedView.Initialize(BKLoggingService.GetLogger(LOGGER_PREFIX), CanvasScreenManager);

            EngageButtonService.EngageButtonRequestReleaseSignal.Dispatch();
        }

        public override void OnRegister()
        {
            // Paired with SetupDependencies(null) in OnRemove, so the view holds the canvas only
            // while registered.
            MediatedView.SetupDependencies(MainUICanvas);

            MediatedView.MiniGameSetupComplete.AddListener(OnMiniGameSetupComplete);
            // Post-cleanup goes to OnRecoilExit, while the view's own OnRecoilExit signal only
            // resets the camera.
            MediatedView.MiniGamePostCleanup.AddListener(OnRecoilExit);
            MediatedView.OnHammerHit.AddListener(OnHammerHit);
            MediatedView.OnPlayerTap.AddListener(OnPlayerTap);
            MediatedView.OnRecoilExit.AddListener(ResetCameraPositionIfInteractive);

            ResponsePiggyBankMiniGameResultSignal.AddListener(OnReceiveMiniGameServerResult);
        }

        public override void OnRemove()
        {
            MediatedView.SetupDependencies(null);

            MediatedView.MiniGameSetupComplete.RemoveListener(OnMiniGameSetupComplete);
            MediatedView.MiniGamePostCleanup.RemoveListener(OnRecoilExit);
            MediatedView.OnHammerHit.RemoveListener(OnHammerHit);
            MediatedView.OnPlayerTap.RemoveListener(OnPlayerTap);
            MediatedView.OnRecoilExit.RemoveListener(ResetCameraPositionIfInteractive);

            ResponsePiggyBankMiniGameResultSignal.RemoveListener(OnReceiveMiniGameServerResult);
        }

        private void OnHammerHit(CarrotAmountType carrotAmountType)
        {
            // Shake settings come from the view, so each view can tune its impact.
            GameCameraService.ShakeCamera.Dispatch(MediatedView.CameraShakeData);
            SFXManager.Play("PiggyBankBreak", false, null);

            // Runs as a coroutine on this mediator, so Unity stops it if the mediator's GameObject
            // is destroyed or deactivated before the delay ends.
            StartCoroutine(ShowIndicatorDelayed());
        }
        
        private IEnumerator ShowIndicatorDelayed()
        {
            // A hit at time 0 shows the indicator and changes resources at 1.4 seconds.
            yield return new WaitForSeconds(INDICATOR_DELAY_SECONDS);

            // If no response is stored when the delay ends, nothing is shown or applied.
            if (_lastResponse != null)
            {
                var indicatorContext = new ResourceIndicationContext
                {
                    ResourceType = ResourceType.Keys,
                    AnimateToUI = false,
                    ResourceAmount = _lastResponse.PiggyBankStealGainResources.Keys,
                    WorldPosition = MediatedView.UIIndicatorPivot.transform.position,
                    Scale = CARROT_INDICATOR_SCALE_FACTOR
                };
                
                ResourcesIndicationService.IndicateResources(indicatorContext);
                // Clearing the response after applying it makes sure the same gains cannot be
                // added twice.
                ResourcesModel.ModifyResources(_lastResponse.PiggyBankStealGainResources);
                _lastResponse = null;
            }

            yield return null;
        }

        private void OnPlayerTap()
        {
            // StopOnResult stops the view and yields the float that is sent to the server.
            float hitResult = MediatedView.StopOnResult();
            RequestPiggyBankMiniGameResultSignal.Dispatch(hitResult);
        }

        private void OnReceiveMiniGameServerResult(ServerRequestPiggyBankMiniGame request, ServerResponsePiggyBankMiniGame response)
        {
            // Reset on every response so the flag from an earlier round does not carry over; zero
            // keys gained sets it to true.
            MediatedView.NoCarrotsResult = false;
            if (response.PiggyBankStealGainResources.Keys == 0)
            {
                MediatedView.NoCarrotsResult = true;
            }

            // The flag is set before Execute so the view can already read it when the hammer
            // starts.
            MediatedView.Execute();
            SFXManager.Play("PiggyBankHammerSwing", false, null);

            // Kept for ShowIndicatorDelayed, which consumes it after the hammer hit.
            _lastResponse = response;
        }

        private void OnMiniGameSetupComplete()
        {
            // Non-interactive runs leave the engage button and camera alone.
            if (!MediatedView.IsInteractive)
                return;

            _currentEngageButtonState = new InvisibleEngageButtonState();
            // Pushing an invisible state hides the engage button for the length of the game.
            EngageButtonService.EngageButtonPushStateSignal.Dispatch(_currentEngageButtonState);

            MoveCameraToPositionIfInteractive();
        }

        private void OnRecoilExit()
        {
            // The finished signal goes out in every mode, before the interactive check.
            MiniGameFinishedSignal.Dispatch();

            if (!MediatedView.IsInteractive)
                return;

            ResetCameraPositionIfInteractive();
            // Pops the exact state pushed in OnMiniGameSetupComplete, then clears the reference.
            EngageButtonService.EngageButtonPopStateSignal.Dispatch(_currentEngageButtonState);
            _currentEngageButtonState = null;
        }

        private void MoveCameraToPositionIfInteractive()
        {
            if (!MediatedView.IsInteractive)
                return;

            // Camera target and look-at point both come from the view.
            MoveCameraData cameraData = new MoveCameraData
                                            {
                                                WorldPosition = MediatedView.CameraWorldPosition,
                                                LookAt = MediatedView.CameraLookAtWorldPosition
                                            };
            GameCameraService.MoveCameraToPosition.Dispatch(cameraData);
        }

        private void ResetCameraPositionIfInteractive()
        {
            if (!MediatedView.IsInteractive)
                return;

            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

            // The nav-button UI comes back only after the camera reports that its reset has
            // finished, and AddOnce makes this a one-time listener.
            GameCameraService.ResetCameraToDefaultFinished.AddOnce(() => SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext { ShowNavButton = true }));
        }
    }
}
