using System;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class GameObjectUtils
    {
        /// <summary>
        /// Ignores a missing object and only changes the active state when it differs.
        /// </summary>
        public static void SafeSetActive(this GameObject gameObject, bool active)
        {
            if (gameObject != null && gameObject.activeSelf != active)
            {
                gameObject.SetActive(active);
            }
        }

        public static void ApplyLayerToAllChildren(this GameObject gameObject, int layer)
        {
            foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// First node of the hierarchy (the object itself included) whose name starts with the
        /// given prefix, or null.
        /// </summary>
        public static Transform FindStartsWithNamedNode(this GameObject gameObject, string namePrefix)
        {
            foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (child.name.StartsWith(namePrefix))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the action on every component of type T in the hierarchy, inactive ones included.
        /// </summary>
        public static void ApplyActionOnAllChildren<T>(this GameObject gameObject, Action<T> action) where T : Component
        {
            foreach (T child in gameObject.GetComponentsInChildren<T>(true))
            {
                action(child);
            }
        }
    }
}
