/*
 * Passes shake requests from the camera service to the shake view, but drops them while shaking is
 * switched off. The flag starts true and only SetCameraShakeEnabled changes it; turning it off
 * does not stop a running shake, it only ignores new requests.
 */
using strange.extensions.mediation.impl;

namespace BoardKings.GameCamera
{
    public class CameraShakeMediator : Mediator
    {
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public CameraShakeView MediatedCameraShakeView { get; private set; }

        private bool _isEnabled = true;

        public override void OnRegister()
        {
            GameCameraService.ShakeCamera.AddListener(OnShakeCamera);
            GameCameraService.ShakeCameraArray.AddListener(OnShakeCameraArray);
            GameCameraService.SetCameraShakeEnabled.AddListener(UpdateCameraShakeIsEnabled);
        }

        private void OnShakeCamera(CameraShakeData shakeData)
        {
            if (_isEnabled == false)
            {
                return;
            }

            MediatedCameraShakeView.StartShake(shakeData);
        }

        /// <summary>
        /// The whole array goes to the view, which treats a single-entry array differently from
        /// several entries.
        /// </summary>
        private void OnShakeCameraArray(params CameraShakeData[] shakeDatas)
        {
            if (_isEnabled == false)
            {
                return;
            }

            MediatedCameraShakeView.StartShake(shakeDatas);
        }

        private void UpdateCameraShakeIsEnabled(bool isEnabled)
        {
            _isEnabled = isEnabled;
        }

        public override void OnRemove()
        {
            // The same three handlers are removed, so a removed mediator no longer reacts to
            // service shake signals.
            GameCameraService.ShakeCamera.RemoveListener(OnShakeCamera);
            GameCameraService.ShakeCameraArray.RemoveListener(OnShakeCameraArray);
            GameCameraService.SetCameraShakeEnabled.RemoveListener(UpdateCameraShakeIsEnabled);
        }
    }
}
