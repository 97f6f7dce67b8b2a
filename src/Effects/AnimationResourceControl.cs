/*
 * Holds inspector-assigned references: an offset transform and a list of body transforms.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Effects
{
    public class AnimationResourceControl : MonoBehaviour
    {
        public Transform XOffSet;
        public List<Transform> ObjectBodies;
    }
}
