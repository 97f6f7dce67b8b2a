using UnityEngine;

namespace BoardKings.Layouts.Definitions {
    /// <summary>
    /// Serializable component that represents a specific camera in its canonical form for little - er memory space
    /// in stored prefabs.
    /// Used specifically for storing camera information about the district cameras
    /// </summary>
	[System.Serializable]
    public class CameraDefinition {
        /// <summary>
        /// Kept for stored data; new code reads CameraPoint and LookPoint, which
        /// ConvertToCameraDefinition fills in.
        /// </summary>
        [System.Obsolete("Use CameraPoint instead")]
        public Vector3              Origin;
        [System.Obsolete("Use CameraPoint instead")]
        public Vector3              Target;
        [System.Obsolete("Use CameraPoint instead")]
        public Quaternion           Rotation;

        /// <summary>
        /// The camera pose, a child of LookPoint, so moving LookPoint moves the camera with it.
        /// </summary>
        public Transform            CameraPoint;
        public Transform            LookPoint;
    }
}
