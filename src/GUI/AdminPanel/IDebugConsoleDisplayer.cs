using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.AdminPanel
{
    public interface IDebugConsoleDisplayer : IDisplayer
    {
        void ToggleVisibility();
    }
}
