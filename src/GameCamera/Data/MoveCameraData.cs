/*
 * A move request: position, look-at point, optional rotation and duration, and flags for snapping
 * and for releasing the camera afterwards.
 */
using UnityEngine;

namespace BoardKings.GameCamera.Data
{
    public class MoveCameraData
    {
        public MoveCameraData()
        {}

        public Vector3 WorldPosition { get; set; }
        public Vector3 LookAt { get; set; }
        public Quaternion? Rotation { get; set; }
        public bool Immediate { get; set; }
        public bool ReleaseCameraOnFinish { get; set; }
        public float? Duration { get; set; }
    }
}
