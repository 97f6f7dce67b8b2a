using strange.extensions.command.impl;

namespace BoardKings.GameSettings.Commands
{
    /// <summary>
    /// Startup step: loads the saved device settings and applies them.
    /// </summary>
    public class LoadGameSettingsCommand : Command
    {
        [Inject]
        public IGameSettingsModel GameSettingsModel { get; private set; }

        public override void Execute()
        {
            GameSettingsModel.LoadAndApply();
        }
    }
}
