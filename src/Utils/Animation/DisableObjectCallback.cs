/*
 * Public method that deactivates the GameObject this component is attached to.
 */
using UnityEngine;

namespace BoardKings.Utils.Animation
{
    public class DisableObjectCallback : MonoBehaviour
    {
        public void DisableGameObject()
        {
            gameObject.SetActive(false);
        }
    }
}
