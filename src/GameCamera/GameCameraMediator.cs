/*
 * Concrete camera mediator: the injected GameCameraView is the view that all the base-class logic
 * drives.
 */
namespace BoardKings.GameCamera
{
    public class GameCameraMediator : BaseGameCameraMediator
    {
        [Inject]
        public GameCameraView GameCameraView { get; private set; }

        protected override IGameCameraView MediatedGameCameraView { get { return GameCameraView; } }
    }
}
