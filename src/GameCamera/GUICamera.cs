using System.Collections.Generic;
using RSG;
using UnityEngine;

namespace BoardKings.GameCamera
{
    /// <summary>
    /// The camera that draws the game's UI, found by its object name.
    /// </summary>
    public static class GUICamera
    {
        public const string CAMERA_OBJECT_NAME = "GUICamera";
        public const float ZOOM_OUT_VALUE = 60f;

        /// <summary>
        /// Sets the UI camera's field of view; the change is immediate, so the promise is resolved.
        /// </summary>
        public static IEnumerable<IPromise> ChangeFOV(float fieldOfView)
        {
            GameObject cameraObject = GameObject.Find(CAMERA_OBJECT_NAME);
            Camera camera = cameraObject != null ? cameraObject.GetComponent<Camera>() : null;
            if (camera != null)
            {
                camera.fieldOfView = fieldOfView;
            }
            return new[] { Promise.Resolved() };
        }
    }
}
