using System;
using UnityEngine;

namespace BoardKings.Tutorial.Effects
{
    /// <summary>
    /// A camera spot set in the scene: where the camera stands and what it looks at.
    /// </summary>
    [Serializable]
    public class CameraDirectionData
    {
        public Transform PositionTransform;
        public Transform LookAtTransform;
    }
}
