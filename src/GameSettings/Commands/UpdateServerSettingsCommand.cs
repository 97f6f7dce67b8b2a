/*
 * Sends the local visitor notifications choice to the server only when it differs from the value
 * the server is known to hold. Retain keeps the command alive across the asynchronous request.
 * Release runs in Finally, whether the request succeeds or fails. On failure the server flag is
 * not changed, so a later run sends the choice again.
 */
using BoardKings.Game.Communication;
using BoardKings.GameSettings.Communications;
using strange.extensions.command.impl;

namespace BoardKings.GameSettings.Commands
{
    /// <summary>
    /// Sends the visitor notifications setting to the server; the server flag follows once the server accepts it.
    /// </summary>
    public class UpdateServerSettingsCommand : Command
    {
        [Inject]
        public IGameSettingsModel GameSettingsModel { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        public override void Execute()
        {
            bool enabled = GameSettingsModel.VisitorNotificationsEnabled;
            // ServerVisitorNotificationsEnabled starts false in the model, so the first run with
            // notifications on always sends a request.
            if (enabled == GameSettingsModel.ServerVisitorNotificationsEnabled)
            {
                return;
            }
            Retain();
            GameServerMediatorService.RequestUpdateSettings(enabled)
                .Then((ServerResponseUpdateSettings response) => GameSettingsModel.ServerVisitorNotificationsEnabled = enabled)
                .Finally(Release);
        }
    }
}
