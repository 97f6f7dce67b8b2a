/*
 * Camera states; Idle is 0 and so is the value of an unset field.
 */
namespace BoardKings.GameCamera
{
    public enum CameraStateType
    {
        Idle,
        Transitioning,
        LockedToPosition
    }
}
