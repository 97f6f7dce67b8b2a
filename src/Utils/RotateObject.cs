/*
 * Spins the object every frame by a per-axis degrees-per-second vector scaled by frame time, so
 * the speed does not depend on frame rate.
 */
using UnityEngine;

namespace BoardKings.Utils
{
    public class RotateObject : CachedTransformMonoBehaviour
    {
        [SerializeField][Tooltip("Per second, amount of angle rotation for each axis")]
        private Vector3 _anglesPerSecond;

        private void Update()
        {
            CachedTransform.Rotate(_anglesPerSecond * Time.deltaTime);
        }
    }
}
