/*
 * Turns animation events from the tutorial box view into camera commands: a shake trigger
 * dispatches the view's shake data, and two zoom triggers move the camera to points set up on the
 * view. The listener is attached on register and detached on remove, so events stop reaching the
 * camera once the mediator is removed.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;

namespace BoardKings.Board {
    public class TutorialBoxMediator : BaseMediator<TutorialBoxView>, IDisplayBorrower {
        private const string ZOOM_OUT_FAST_TRIGGER = "ZoomOutFast";
        private const string ZOOM_IN_SLOW_TRIGGER = "ZoomInSlow";
        private const string SHAKE_TRIGGER = "Shake";

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        public override void OnRegister() {
            base.OnRegister();

            MediatedView.OnAnimationEventTriggeredSignal.AddListener(OnAnimationEventTriggered);
        }

        public override void OnRemove() {
            MediatedView.OnAnimationEventTriggeredSignal.RemoveListener(OnAnimationEventTriggered);

            base.OnRemove();
        }

        #region Private methods
        /// <summary>
        /// Trigger names must match these constants exactly, and any other name is ignored; the
        /// trigger must be non-null because Equals is called on it.
        /// </summary>
        private void OnAnimationEventTriggered(string trigger) {
            if (trigger.Equals(SHAKE_TRIGGER)) {
                GameCameraService.ShakeCamera.Dispatch(MediatedView.CameraShakeData);
            }
            else if (trigger.Equals(ZOOM_OUT_FAST_TRIGGER)) {
                // Positions are read from the view's transforms when the event fires, so moving
                // them at runtime changes the target; the move is animated over the configured
                // duration rather than immediate.
                var data = new MoveCameraData {
                    WorldPosition = MediatedView.ZoomOutFastDirectionData.PositionTransform.position,
                    LookAt = MediatedView.ZoomOutFastDirectionData.LookAtTransform.position,
                    Immediate = false,
                    Duration = MediatedView.ZoomOutFastDuration
                };

                GameCameraService.MoveCameraToPosition.Dispatch(data);
            }
            else if (trigger.Equals(ZOOM_IN_SLOW_TRIGGER)) {
                var data = new MoveCameraData {
                    WorldPosition = MediatedView.ZoomInSlowDirectionData.PositionTransform.position,
                    LookAt = MediatedView.ZoomInSlowDirectionData.LookAtTransform.position,
                    Immediate = false,
                    Duration = MediatedView.ZoomInSlowDuration
                };

                GameCameraService.MoveCameraToPosition.Dispatch(data);
            }
        }
        #endregion
    }
}
