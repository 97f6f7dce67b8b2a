/*
 * Builds one camera for each of four districts, Piggy, Police, TownHall and Train, and keeps them
 * in the Cameras container. Each camera is placed either from computed default positions or from
 * saved definitions. Each camera sits on its own object whose parent is a pivot placed under this
 * transform, and removing a camera means destroying that parent. Both ways of creating cameras
 * therefore clear the previous set first, and Clear does the same.
 */
using BoardKings.Path.Data;
using BoardKings.Utils;
using System;
using UnityEngine;

using BoardKings.Layouts.Definitions;

namespace BoardKings.Layouts.Tool
{
    public partial class ToolDistrictsCameras : MonoBehaviour
    {
        

        private const string DISTRICTS_CAMERAS_HOLDER = "DISTRICTS_CAMERAS";

        public DistrictsCameras Cameras;

        /// <summary>
        /// When false, the pivot ignores the computed rotation and stays aligned with the world
        /// axes.
        /// </summary>
        public bool UseLocalRotation;
        public ToolLayout Layout;



        public void CreateDistrictsCameras()
        {
            DestroyAllCameras();

            var releaseTarget = transform;

            Cameras.Piggy = InitDistrictCamera(DistrictType.Piggy, UseLocalRotation, releaseTarget);
            Cameras.Police = InitDistrictCamera(DistrictType.Police, UseLocalRotation, releaseTarget);
            Cameras.TownHall = InitDistrictCamera(DistrictType.TownHall, UseLocalRotation, releaseTarget);
            Cameras.Train = InitDistrictCamera(DistrictType.Train, UseLocalRotation, releaseTarget);
        }

        public void DestroyAllCameras()
        {
            DestroyCameraParent(Cameras.Piggy);
            DestroyCameraParent(Cameras.Police);
            DestroyCameraParent(Cameras.Train);
            DestroyCameraParent(Cameras.TownHall);
        }

        /// <summary>
        /// Removes the camera's parent, so the pivot and the camera go together. A camera without a
        /// parent is left in place.
        /// </summary>
        public void DestroyCameraParent(Camera camera)
        {
            if (camera != null && camera.transform.parent != null)
            {
                DestroyImmediate(camera.transform.parent.gameObject);
            }
        }

        /// <summary>
        /// Creates a Target_&lt;type&gt; pivot at the default position and an Origin_&lt;type&gt;
        /// child Cameras.Distance units along the pivot's up axis. The child is rotated (90, 90,
        /// 0), which points the camera down at the pivot, so a Distance of 20 on a world-aligned
        /// pivot sits 20 units straight above it. Depth 100 makes it render after any camera with
        /// lower depth.
        /// </summary>
        public Camera InitDistrictCamera(DistrictType type, bool useLocalRotation, Transform holder)
        {
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
          
            CalculateDistrictDefaultPos(type, out position, out rotation);
           
            Transform districtTarget = new GameObject(string.Format("Target_{0}", type.ToString())).transform;
            districtTarget.position = position;
            if (useLocalRotation == true)
            {
                districtTarget.rotation = rotation;
            }
            else
            {
                districtTarget.rotation = Quaternion.identity;
            }

            Transform districtOrigin = new GameObject(string.Format("Origin_{0}", type.ToString())).transform;
            districtOrigin.parent = districtTarget;
            districtOrigin.localPosition = Vector3.up * Cameras.Distance;
            districtOrigin.localRotation = Quaternion.Euler(new Vector3(90, 90, 0));

            // Assigning a parent keeps the target's world pose, so the holder's own transform does
            // not move it.
            districtTarget.parent = holder;

            var camera = districtOrigin.gameObject.AddComponent<Camera>();
            camera.fieldOfView = Cameras.Fov;
            camera.depth = 100;

            return camera;
        }


        /// <summary>
        /// Existing cameras are destroyed before the null check. Null definitions therefore leave
        /// no live cameras, while the Cameras fields still hold the destroyed references.
        /// </summary>
        public void InitLoadedDistrictsCameras(DistrictsCamerasDefinitions definitions)
        {
            DestroyAllCameras();

            if (definitions == null) return;

            var releaseTarget = transform;

            Cameras.Piggy = LoadDistrictCamera("Piggy", definitions.Piggy, releaseTarget);
            Cameras.Police = LoadDistrictCamera("Police", definitions.Police, releaseTarget);
            Cameras.TownHall = LoadDistrictCamera("TownHall", definitions.TownHall, releaseTarget);
            Cameras.Train = LoadDistrictCamera("Train", definitions.Train, releaseTarget);
        }

        /// <summary>
        /// Returns null when the definition or its look point is missing. Otherwise it clones the
        /// look point with its world pose, renames it and uses the clone's first child as the
        /// camera object. It adds a Camera with the shared field of view; depth is not set, unlike
        /// in InitDistrictCamera. The clone is the camera's parent, which DestroyCameraParent later
        /// removes.
        /// </summary>
        public Camera LoadDistrictCamera(string typeName, CameraDefinition definition, Transform holder)
        {
            if (definition == null || definition.LookPoint == null)
                return null;

            var lookPoint = UnityEngine.Object.Instantiate(definition.LookPoint.gameObject).transform;
            lookPoint.position = definition.LookPoint.transform.position;
            lookPoint.rotation = definition.LookPoint.transform.rotation;
            lookPoint.parent = Layout.transform;
            lookPoint.name = "LookPoint_" + typeName;

            var camera = lookPoint.transform.GetChild(0).gameObject;
            camera.name = "Camera LOAD FORM DIST";

            lookPoint.parent = holder;

            var cam = camera.gameObject.AddComponent<Camera>();
            cam.fieldOfView = Cameras.Fov;

            return cam;
        }

        public void Clear()
        {
            DestroyAllCameras();
        }
    }
}
