/*
 * Holds the camera signals shared between game code and the camera and shake mediators, and has no
 * logic of its own. Each signal is created once in the constructor and exposed through a property
 * with a private setter. Anyone who subscribes or dispatches through one service instance
 * therefore uses the same signal objects for that instance's lifetime.
 */
using BoardKings.GameCamera.Data;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GameCamera
{
    public class GameCameraService : IGameCameraService
    {
        public GameCameraService()
        {
            InitializeCamera = new Signal();
            CameraPositionUpdated = new Signal();
            // MoveCameraFinished, ResetCameraToDefaultFinished and CameraFollowingStopped are sent
            // by the camera mediator when the view reports completion, so game code can wait on
            // them; the command signals below are the ones the mediators listen for.
            MoveCameraFinished = new Signal();
            MoveCameraToPosition = new Signal<MoveCameraData>();
            ResetCameraToDefaultPositionAndFOV = new Signal();
            ResetCameraToDefaultPositionImmediate = new Signal();
            ResetCameraToDefaultFinished = new Signal();
            ShakeCamera = new Signal<CameraShakeData>();
            // With several shakes in one array, the shake view lets each one replace the running
            // shake instead of skipping while busy.
            ShakeCameraArray = new Signal<CameraShakeData[]>();
            StartCameraFollow = new Signal<Transform>();
            StopCameraFollow = new Signal();
            SetUserInteractionEnabled = new Signal<bool>();
            ForceInteractionDisabled = new Signal();
            SetCameraShakeEnabled = new Signal<bool>();
            // Carries the target field of view and an optional duration; the camera mediator
            // ignores a target of zero or less.
            AnimateCameraFOV = new Signal<float, float?>();
            PanCameraToPosition = new Signal<Vector3>();
            CameraFollowingStopped = new Signal();
            ZoomOutCamera = new Signal();
            // The default data goes straight to the view; ResetCameraDefault and
            // SetCurrentPositionAsDefault also change the default, and only the latter releases
            // the camera to Idle.
            SetCameraDefault = new Signal<CameraDefaultData>();
            ResetCameraDefault = new Signal();
            SetCurrentPositionAsDefault = new Signal();
        }

        public Signal InitializeCamera { get; private set; }
        public Signal CameraPositionUpdated { get; private set; }
        public Signal MoveCameraFinished { get; private set; }
        public Signal<MoveCameraData> MoveCameraToPosition { get; private set; }
        public Signal ResetCameraToDefaultPositionAndFOV { get; private set; }
        public Signal ResetCameraToDefaultPositionImmediate { get; private set; }
        public Signal ResetCameraToDefaultFinished { get; private set; }
        public Signal<CameraShakeData> ShakeCamera { get; private set; }
        public Signal<CameraShakeData[]> ShakeCameraArray { get; private set; }
        public Signal<Transform> StartCameraFollow { get; private set; }
        public Signal StopCameraFollow { get; private set; }
        public Signal<bool> SetUserInteractionEnabled { get; private set; }
        public Signal ForceInteractionDisabled { get; private set; }
        public Signal<bool> SetCameraShakeEnabled { get; private set; }
        public Signal<float, float?> AnimateCameraFOV { get; private set; }
        public Signal<Vector3> PanCameraToPosition { get; private set; }
        public Signal CameraFollowingStopped { get; private set; }
        public Signal ZoomOutCamera { get; private set; }
        public Signal<CameraDefaultData> SetCameraDefault { get; private set; }
        public Signal ResetCameraDefault { get; private set; }
        public Signal SetCurrentPositionAsDefault { get; private set; }
    }
}
