/*
 * Settings handed to the view through SetCameraDefault: board centre, camera rotation and
 * distance, follow ratio, player-control flag.
 */
namespace BoardKings.GameCamera.Data
{
    public class CameraDefaultData
    {
        public CameraDefaultData()
        {}

        public UnityEngine.Vector3 BoardCenter { get; set; }
        public UnityEngine.Quaternion CameraRotation { get; set; }
        public float DefaultCameraDistance { get; set; }
        public UnityEngine.Vector2 FollowRatioFromCenter { get; set; }
        public bool AllowPlayerControl { get; set; }
    }
}
