/*
 * Serializable settings for one shake: magnitude, roughness, position and rotation influence,
 * fade-in and fade-out times, start delay.
 */
using UnityEngine;

namespace BoardKings.GameCamera
{
    [System.Serializable]
    public class CameraShakeData
    {
        public CameraShakeData()
        { }

        public float Magnitude;
        public float Roughness;
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;
        public float FadeInTime;
        public float FadeOutTime;
        public float Delay;
    }
}
