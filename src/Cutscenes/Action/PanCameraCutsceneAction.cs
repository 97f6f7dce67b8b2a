/*
 * A camera step that pans the camera to look at the LookAt point; the caller chooses whether to
 * wait.
 */
using UnityEngine;

namespace BoardKings.Cutscenes.Action
{
    public class PanCameraCutsceneAction : CameraCutsceneActionBase
    {
        public PanCameraCutsceneAction(Vector3 lookAt, bool shouldWait) : base(shouldWait)
        {
            LookAt = lookAt;
        }

        public override CameraActionType CameraActionType { get { return CameraActionType.PanCamera; } }

        public Vector3 LookAt { get; private set; }
    }
}
