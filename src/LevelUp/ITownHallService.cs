/*
 * Extends the controller interface with registering and unregistering another controller.
 */
namespace BoardKings.LevelUp
{
    public interface ITownHallService : ITownHallController
    {
        void RegisterController(ITownHallController controller);
        void UnregisterController();
    }
}
