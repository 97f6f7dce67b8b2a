/*
 * Holds one train update: its mode, the train's position, and camera position and look-at pairs
 * for the loop and move views.
 */
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class TrainMovementData
    {
        public TrainModeType TrainMode;
        public Vector3 TrainPosition;

        public Vector3 CameraPositionLoop;
        public Vector3 CameraPositionMove;
        public Vector3 CameraLookAtLoop;
        public Vector3 CameraLookAtMove;
    }
}
