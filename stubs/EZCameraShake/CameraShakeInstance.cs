// Stand-in for EZ Camera Shake (EZCameraShake): a shake that fades in, then out, over game time and then ends;
// its offsets follow a smooth pseudo-random wave scaled by magnitude.
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// There is no Sustained state here, unlike the enum in EZ Camera Shake.
    /// </summary>
    public enum CameraShakeState { FadingIn, FadingOut, Inactive }

    public class CameraShakeInstance
    {
        readonly float _magnitude, _roughness, _fadeInTime, _fadeOutTime, _startTime;

        public Vector3 PositionInfluence { get; set; }
        public Vector3 RotationInfluence { get; set; }

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            _magnitude = magnitude;
            _roughness = roughness;
            _fadeInTime = fadeInTime;
            _fadeOutTime = fadeOutTime;
            _startTime = Time.time;
        }

        public CameraShakeState CurrentState
        {
            get
            {
                float elapsed = Time.time - _startTime;
                if (elapsed < _fadeInTime) return CameraShakeState.FadingIn;
                return elapsed < _fadeInTime + _fadeOutTime ? CameraShakeState.FadingOut : CameraShakeState.Inactive;
            }
        }

        public Vector3 UpdateShake()
        {
            float elapsed = Time.time - _startTime;
            float fade = elapsed < _fadeInTime ? elapsed / _fadeInTime
                : _fadeOutTime > 0f ? Mathf.Clamp01(1f - (elapsed - _fadeInTime) / _fadeOutTime) : 0f;
            float t = elapsed * _roughness;
            // These are fixed sine waves with no random start, unlike EZ Camera Shake's Perlin
            // noise, so shakes with equal settings move alike.
            var wave = new Vector3(Mathf.Sin(t * 7.1f), Mathf.Sin(t * 5.3f + 1f), Mathf.Sin(t * 6.7f + 2f));
            return wave * (_magnitude * fade);
        }
    }

    public static class CameraUtilities
    {
        public static Vector3 MultiplyVectors(Vector3 v, Vector3 w)
        {
            return new Vector3(v.x * w.x, v.y * w.y, v.z * w.z);
        }
    }
}
