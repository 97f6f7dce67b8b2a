/*
 * Connects the town hall view to the town hall service, which drives the sequence through this
 * controller. PrepareTownhall builds the office, PlayTownhallEnteringSequence shows it, swaps
 * cameras and returns the entry animation's promise, and FinishSequence swaps back and hides it.
 * Board switches push the layout's mayor to the view, but only for the player's own board.
 */
using BoardKings.Board;
using BoardKings.GameCamera;
using BoardKings.Utils;
using RSG;
using strange.extensions.mediation.impl;
using BoardKings.Utils.Animation;
using UnityEngine;
using BoardKings.Board.Signals;

namespace BoardKings.LevelUp
{
    /// <summary>
    /// Mediator for showing Town Hall and HQ specific UI related to level-ups with dice or progress-panel.
    /// </summary>
    public class TownHallControllerMediator : Mediator, ITownHallController
    {
        [Inject] public IRootCameraController RootCameraController { get; private set; }
        [Inject] public ITownHallService TownHallService { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public TownHallControllerView MediatedView { get; private set; }
        [Inject] public ApplyingNewBoardSignal ApplyingNewBoardSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();
            // The service is given this controller on register and released on remove, so only one
            // mediator is registered at a time.
            TownHallService.RegisterController(this);
            ApplyingNewBoardSignal.AddListener(OnBoardSwitched);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            TownHallService.UnregisterController();
            ApplyingNewBoardSignal.RemoveListener(OnBoardSwitched);
        }

        public void PrepareTownhall()
        {
            MediatedView.InitializeTownHall();
        }

        public IPromise PlayTownhallEnteringSequence()
        {
            MediatedView.ToggleTownhallOffice(true);
            MediatedView.ResetAnimator();
            // Cameras are switched before the animation starts, so the entry is seen through the
            // office camera.
            SwitchCameras(true);
            return MediatedView.PlayEnterTownhall();
        }

        public void FinishSequence()
        {
            SwitchCameras(false);
            MediatedView.ToggleTownhallOffice(false);
        }

        private void SwitchCameras(bool showTownhall)
        {
            // The camera exists only after PrepareTownhall has run; before that the main camera is
            // left untouched.
            if (MediatedView.TownHallCamera != null)
            {
                // Exactly one camera is enabled: the office camera while the town hall is shown,
                // otherwise the main camera.
                RootCameraController.MainCamera.enabled = !showTownhall;
                MediatedView.TownHallCamera.enabled = showTownhall;
            }
        }

        private void OnBoardSwitched(SO_LayoutConnections layoutConfig)
        {
            // Other players' boards do not change the mayor shown in the player's own town hall.
            if (!BoardModel.IsOwnBoard)
            {
                return;
            }

            MediatedView.SetMayor(layoutConfig.MayorBunny);
        }
    }
}
