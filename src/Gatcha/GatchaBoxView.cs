/*
 * Pool item for a box view that restores a neutral pose when it goes back to the pool. On release
 * every child rotation is cleared, and the root's rotation, position and scale are reset.
 */
using UnityEngine;
using BoardKings.Utils;

namespace BoardKings.Gatcha
{
    public class GatchaBoxView : MonoBehaviour, IFastPoolItem
    {
        public void OnFastInstantiate()
        { }

        /// <summary>
        /// GetComponentsInChildren includes this object's own transform, so the root rotation is
        /// cleared both in the loop and after it.
        /// </summary>
        public void OnFastDestroy()
        {
            var rotations = GetComponentsInChildren<Transform>();
            foreach (var rotation in rotations)
            {
                rotation.transform.localRotation = Quaternion.identity;
            }
            transform.localRotation = Quaternion.identity;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }
    }
}
