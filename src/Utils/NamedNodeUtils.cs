using UnityEngine;

namespace BoardKings.Utils
{
    public static class NamedNodeUtils
    {
        /// <summary>
        /// First node of the hierarchy (the object itself included) with exactly this name, or null.
        /// </summary>
        public static Transform FindNamedNode(this GameObject gameObject, string name)
        {
            foreach (Transform node in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (node.name == name)
                {
                    return node;
                }
            }
            return null;
        }
    }
}
