/*
 * Base for camera cutscene steps: every one reports ActionType CameraAction, and each subclass
 * names which camera action it is.
 */
namespace BoardKings.Cutscenes.Action
{
    public abstract class CameraCutsceneActionBase : CutsceneActionBase
    {
        protected CameraCutsceneActionBase(bool shouldWait) : base(shouldWait)
        {
        }

        public override GeneralCutsceneActionType ActionType { get { return GeneralCutsceneActionType.CameraAction; } }

        public abstract CameraActionType CameraActionType { get; }
    }
}
