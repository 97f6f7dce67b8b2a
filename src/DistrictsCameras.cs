/*
 * Holds the four district cameras with shared tuning values, and applies those values to whichever
 * cameras are assigned. The Set methods skip unassigned cameras, but DisableAll needs all four.
 * Each camera is expected to sit under a holder transform. Rotation and Z offset act on that
 * parent or relative to it. ConvertToCameraDefinition turns a camera and its parent into new
 * transforms stored in a CameraDefinition.
 */
using UnityEngine;

using BoardKings.Layouts.Definitions;

[System.Serializable]
public class DistrictsCameras {

    /// <summary>
    /// These values only take effect when the matching Set method is called.
    /// </summary>
    public float          Fov         = 40.0f;
    public float          Distance    = 5.0f;
    public float          RotationX;
    public float          OffsetZ;

    public Camera         Police;
    public Camera         TownHall;
    public Camera         Piggy;
    public Camera         Train;

    /// <summary>
    /// This returns true only when all four cameras are assigned.
    /// </summary>
    public bool IsAllCamerasExists() {
        if ( Police != null && TownHall != null && Piggy != null && Train != null ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every camera is used without a null check, so all four must be assigned first (see
    /// IsAllCamerasExists).
    /// </summary>
    public void DisableAll() {
        Police.enabled   = false;
        TownHall.enabled = false;
        Piggy.enabled    = false;
        Train.enabled    = false;

        Police.depth   = 0;
        TownHall.depth = 0;
        Piggy.depth    = 0;
        Train.depth    = 0;
    }


    public void SetFov() {
        if ( Police != null ) {
            Police.fieldOfView = Fov;
        }

        if ( TownHall != null ) {
            TownHall.fieldOfView = Fov;
        }

        if ( Piggy != null ) {
            Piggy.fieldOfView = Fov;
        }

        if ( Train != null ) {
            Train.fieldOfView = Fov;
        }
    }

    /// <summary>
    /// Only the local Y of each camera changes. Example: Distance 5 and local position (0, 3, -4)
    /// gives (0, 5, -4).
    /// </summary>
    public void SetDistance() {
        Vector3 loc = Vector3.zero;

        if ( Police != null ) {
            loc = Police.transform.localPosition;
            loc.y = Distance;   
            Police.transform.localPosition = loc;
        }

        if ( TownHall != null ) {
            loc = TownHall.transform.localPosition;
            loc.y = Distance;   
            TownHall.transform.localPosition = loc;
        }

        if ( Piggy != null ) {
            loc = Piggy.transform.localPosition;
            loc.y = Distance;   
            Piggy.transform.localPosition = loc;
        }

        if ( Train != null ) {
            loc = Train.transform.localPosition;
            loc.y = Distance;   
            Train.transform.localPosition = loc;
        }
    }

    /// <summary>
    /// Keeps the parent's local X and Y Euler angles and replaces Z with RotationX, then writes the
    /// result as the parent's world rotation.
    /// </summary>
    public void SetX_Rotation() {
        Vector3 rot = Vector3.zero;

        if ( Police != null ) {
            rot = Police.transform.parent.localEulerAngles;
            Police.transform.parent.rotation = Quaternion.Euler(rot.x, rot.y, RotationX);
        }

        if ( TownHall != null ) {
            rot = TownHall.transform.parent.localEulerAngles;
            TownHall.transform.parent.rotation = Quaternion.Euler(rot.x, rot.y, RotationX);
        }

        if ( Piggy != null ) {
            rot = Piggy.transform.parent.localEulerAngles;
            Piggy.transform.parent.rotation = Quaternion.Euler(rot.x, rot.y, RotationX);
        }

        if ( Train != null ) {
            rot = Train.transform.parent.localEulerAngles;
            Train.transform.parent.rotation = Quaternion.Euler(rot.x, rot.y, RotationX);
        }        
    }

    /// <summary>
    /// MoveByLocalZ first re-aims each camera at its holder, which cancels any earlier offset, so
    /// repeating this call gives the same positions.
    /// </summary>
    public void SetZ_Offset() {
        MoveByLocalZ(Police,  OffsetZ);
        MoveByLocalZ(TownHall,  OffsetZ);
        MoveByLocalZ(Piggy,  OffsetZ);
        MoveByLocalZ(Train, OffsetZ);
    }
    
    /// <summary>
    /// Shifts the camera so its forward ray meets the horizontal plane through the holder exactly
    /// at the holder, then slides it by distance along the horizontal part of its up vector.
    /// Example: holder at the origin, camera at (0,5,-5) looking 45° down; the ray hits (0,0,0), so
    /// there is no shift. Up (0,0.71,0.71) projects to (0,0,0.71), so distance 2 moves the camera
    /// by (0,0,1.41). The projection is not normalized, so the step shrinks as the camera looks
    /// more steeply down.
    /// </summary>
    private void MoveByLocalZ(Camera cam, float distance) {
        if ( cam != null ) {

            var holder = cam.transform.parent;

            Plane plane   = new Plane(Vector3.up, holder.position);
            float distToPlane = 0.0f;

            Ray  ray   = new Ray( cam.transform.position, cam.transform.forward );
            plane.Raycast(ray, out distToPlane);
            Vector3 newHolderPoint = ray.GetPoint (distToPlane);


            var toLoockAt = holder.position - newHolderPoint;
            cam.transform.position += toLoockAt;
            cam.transform.position +=  (Vector3.ProjectOnPlane(cam.transform.up, Vector3.up) * distance);
        }
    }

    /// <summary>
    /// Returns null when the camera or its parent is missing. Otherwise each call creates two new
    /// scene objects: "Loock At" at the parent's pose under holder, and "Camera" at the camera's
    /// pose under it. Their world poses are set before parenting, and parenting keeps them.
    /// </summary>
    public CameraDefinition ConvertToCameraDefinition(Camera camera, Transform holder) {
        if ( camera != null && camera.transform.parent != null ) {
            CameraDefinition camDef = new CameraDefinition();

            camDef.Origin   = camera.transform.position;
            camDef.Rotation = camera.transform.rotation;
            camDef.Target   = camera.transform.parent.position;

            GameObject origin = new GameObject("Camera");
            origin.transform.position = camera.transform.position;
            origin.transform.rotation = camera.transform.rotation;


            GameObject lookAt = new GameObject("Loock At");
            lookAt.transform.position = camera.transform.parent.position;
            lookAt.transform.rotation = camera.transform.parent.rotation;

            origin.transform.parent = lookAt.transform;
            lookAt.transform.parent = holder;

            camDef.CameraPoint =  origin.transform;
            camDef.LookPoint   =  lookAt.transform;

            return camDef;
        }
        
        return null;
    }

}
