using UnityEngine;

namespace BoardKings.Gatcha
{
    /// <summary>
    /// Set on a box model: extra rotation for the box's fly-to-camera animation.
    /// </summary>
    public class VendingMachineBoxPrefabMetadata : MonoBehaviour
    {
        public Vector3 AdditionalRotationOffset;
    }
}
