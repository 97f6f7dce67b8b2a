/*
 * View-side camera contract: callers command it through methods, and it reports back through four
 * completion signals, of which CameraFinishedMove carries a bool. Moves come in animated Start
 * forms and immediate Snap forms, both for an arbitrary position and for the default position.
 * Following has a soft stop and a stop flagged by whether user input caused it.
 */
using strange.extensions.signal.impl;
using BoardKings.GameCamera.Data;
using UnityEngine;

namespace BoardKings.GameCamera
{
    public interface IGameCameraView
    {
        Signal<bool> CameraFinishedMove { get; }
        Signal CameraFinishedMoveToDefaultPosition { get; }
        Signal CameraFinishedFollowing { get; }
        Signal CameraFinishedZoomOut { get; }
        bool IsFollowing { get; }

        /// <summary>
        /// The tile count given here can be changed later through UpdateBoardSize.
        /// </summary>
        void Initialize(Vector3 worldCenter, int maxTileCount);
        void EnableCameraMovement();
        void DisableCameraMovement();
        void StartMoveCameraToPositionAndRotation(MoveCameraData moveCameraData);
        void StartAnimatingFOV(float fieldOfView, float? duration);
        void SnapCameraToPosition(MoveCameraData moveCameraData);
        void StartMoveCameraToDefaultPositionAndFOV();
        void SnapToDefaultPosition();
        void StartFollowTarget(Transform target);
        void SoftStopFollowingTarget();
        void StopFollowingTarget(bool isUserInput);
        void PanCameraTo(Vector3 position);
        void UpdateBoardSize(int tilesCount);
        Camera GetMainCamera();
        Camera GetUICamera();
        void ZoomOutCamera();
        void ChangeCameraDefault(CameraDefaultData cameraDefault);
        void SetCurrentPositionAsDefault();
        void ResetCameraDefault();
    }
}
