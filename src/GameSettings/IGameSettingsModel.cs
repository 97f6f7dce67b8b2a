/*
 * Holds the active settings and two visitor notification flags. LoadAndApply takes no input, while
 * SaveAndApply takes the GameSettingsData to store, and both apply settings.
 */
namespace BoardKings.GameSettings
{
    public interface IGameSettingsModel
    {
        bool ServerVisitorNotificationsEnabled { get; set; }
        bool VisitorNotificationsEnabled { get; set; }
        void LoadAndApply();
        void SaveAndApply(GameSettingsData data);
        GameSettingsData ActiveSettings { get; }
    }
}
