/*
 * Shakes this object's local transform. StartShake starts one coroutine per shake data; after its
 * delay, each coroutine replaces the single active shake instance. Update adds that instance's
 * output to a stored rest pose every frame until the instance is inactive, then puts the rest pose
 * back. An empty array starts nothing.
 */
using EZCameraShake;
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GameCamera
{
    public class CameraShakeView : View
    {
        private Vector3 _originalPosition;
        private Vector3 _originalLocalEuler;

        private bool _isShaking;
        private CameraShakeInstance _shakeInstance;
        private Vector3 _posAddShake;
        private Vector3 _rotAddShake;

        public void StartShake(params CameraShakeData[] shakeDatas)
        {
            foreach (var shakeData in shakeDatas)
            {
                // A single shake is skipped if another is still running once its delay ends;
                // shakes sent together each replace the active instance in turn, so the last to
                // start wins.
                StartCoroutine(InstantiateShake(shakeData, shakeDatas.Length == 1));
            }
        }

        private IEnumerator InstantiateShake(CameraShakeData shakeData, bool breakIfShaking)
        {
            if (shakeData.Delay > 0f)
            {
                yield return new WaitForSeconds(shakeData.Delay);
            }

            if (_isShaking == true && breakIfShaking == true)
            {
                yield break;
            }

            // The resting pose is captured only when no shake is running, so a shake that replaces
            // one already running keeps the earlier rest pose.
            if (_isShaking == false)
            {
                _originalPosition = transform.localPosition;
                _originalLocalEuler = transform.localEulerAngles;
            }

            _isShaking = true;

            _shakeInstance = new CameraShakeInstance(shakeData.Magnitude, shakeData.Roughness, shakeData.FadeInTime, shakeData.FadeOutTime);
            _shakeInstance.PositionInfluence = shakeData.PositionInfluence;
            _shakeInstance.RotationInfluence = shakeData.RotationInfluence;
            yield return null;
        }

        private void Update()
        {
            if (_isShaking == false)
            {
                return;
            }

            // When the instance has finished, the pose captured before the first shake is restored
            // exactly and shaking stops.
            if (_shakeInstance.CurrentState == CameraShakeState.Inactive)
            {
                _shakeInstance = null;
                _isShaking = false;

                transform.localPosition = _originalPosition;
                transform.localEulerAngles = _originalLocalEuler;

                return;
            }

            // Offsets are added to the stored rest pose, not to the current transform, so they do
            // not build up from frame to frame.
            _posAddShake = _originalPosition;
            _rotAddShake = _originalLocalEuler;

            if (_shakeInstance.CurrentState != CameraShakeState.Inactive)
            {
                // The position and rotation offsets each come from the instance's shake output
                // scaled by the matching influence vector.
                _posAddShake += CameraUtilities.MultiplyVectors(_shakeInstance.UpdateShake(), _shakeInstance.PositionInfluence);
                _rotAddShake += CameraUtilities.MultiplyVectors(_shakeInstance.UpdateShake(), _shakeInstance.RotationInfluence);
            }

            transform.localPosition = _posAddShake;
            transform.localEulerAngles = _rotAddShake;
        }
    }
}
