/*
 * Returns the world-space offset from the avatar model's position to the position of its top pivot
 * node, found by name under the model.
 */
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Player.Helpers
{
    public static class PlayerAvatarModelHelper
    {
        private const string TOP_PIVOT_NODE_NAME = "Top_Pivot";

        public static Vector3 GetModelTopPivotOffset(Transform avatarModelTransform)
        {
            Transform pivot =
                GameObjectUtils.FindStartsWithNamedNode(avatarModelTransform.gameObject, TOP_PIVOT_NODE_NAME);
            return pivot.position - avatarModelTransform.position;
        }
    }
}
