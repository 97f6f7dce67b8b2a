/*
 * Component base that spawns a copy of a model prefab under a parent transform.
 */
using UnityEngine;

using BoardKings.Layouts.Theme;
using BoardKings.Layouts.Tool;
using BoardKings.Layouts.InGame;


namespace BoardKings.Layouts
{
    public class BaseGlue : MonoBehaviour {

        /// <summary>
        /// The local transform is reset after parenting, so the copy sits at the parent's origin
        /// with identity rotation and unit scale, whatever the prefab stored.
        /// </summary>
        public GameObject InitModel(GameObject fab, Transform parent) {
            GameObject model = GameObject.Instantiate(fab);
            model.transform.parent = parent;

            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = Vector3.one;

            return model;
        }

    }
}
