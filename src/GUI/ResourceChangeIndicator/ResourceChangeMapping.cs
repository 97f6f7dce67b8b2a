/*
 * Pairs a resource type with the sprite the indicator popup shows for it, editable in the
 * Inspector.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.ResourceChangeIndicator
{
    [Serializable]
    public class ResourceChangeMapping
    {
        public ResourceType ChangeType;
        public Sprite ChangeIcon;
    }
}
