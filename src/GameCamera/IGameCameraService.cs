/*
 * Exposes camera control as StrangeIoC signals instead of methods. Callers dispatch request
 * signals, some carrying payloads such as MoveCameraData, CameraShakeData or a follow target, and
 * listen on completion signals such as MoveCameraFinished and ResetCameraToDefaultFinished. Every
 * member is a get-only signal, so any reply arrives as another signal dispatch rather than a
 * return value.
 */
using strange.extensions.signal.impl;
using BoardKings.GameCamera.Data;
using UnityEngine;

namespace BoardKings.GameCamera
{
    public interface IGameCameraService
    {
        Signal InitializeCamera{get;}
        Signal CameraPositionUpdated{get;}
        Signal MoveCameraFinished{get;}
        Signal<MoveCameraData> MoveCameraToPosition{get;}
        Signal ResetCameraToDefaultPositionAndFOV{get;}
        Signal ResetCameraToDefaultPositionImmediate{get;}
        Signal ResetCameraToDefaultFinished{get;}
        Signal<CameraShakeData> ShakeCamera{get;}
        Signal<CameraShakeData[]> ShakeCameraArray { get; }
        Signal<Transform> StartCameraFollow { get; }
        Signal StopCameraFollow { get; }
        Signal<bool> SetUserInteractionEnabled { get; }
        Signal ForceInteractionDisabled { get; }
        Signal<bool> SetCameraShakeEnabled { get; }
        /// <summary>
        /// Carries a field of view and an optional duration, matching the parameters of
        /// IGameCameraView.StartAnimatingFOV.
        /// </summary>
        Signal<float, float?> AnimateCameraFOV { get; }
        Signal<Vector3> PanCameraToPosition { get; }
        Signal CameraFollowingStopped { get; }
        Signal ZoomOutCamera { get; }
        Signal<CameraDefaultData> SetCameraDefault { get; }
        Signal SetCurrentPositionAsDefault { get; }
        Signal ResetCameraDefault { get; }

    }
}
