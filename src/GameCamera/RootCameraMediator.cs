using strange.extensions.mediation.impl;

namespace BoardKings.GameCamera
{
    /// <summary>
    /// Gives the main camera back to the rig when the rig leaves the context, so it is not left under a removed parent.
    /// </summary>
    public class RootCameraMediator : Mediator
    {
        [Inject]
        public RootCamera MediatedRootCamera { get; private set; }

        public override void OnRemove()
        {
            MediatedRootCamera.ResetCameraParent();
        }
    }
}
