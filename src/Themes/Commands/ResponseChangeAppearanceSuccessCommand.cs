/*
 * Handles a successful appearance-change reply. It first sets the player's resources to the
 * reply's values. It then dispatches ChangeAppearanceRequestSignal with the reply's skin, dice and
 * avatar in a new ChangeAppearanceRequestData.
 */
using BoardKings.Economy;
using BoardKings.Themes.Communication;
using BoardKings.Themes.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Themes.Commands
{
    public class ResponseChangeAppearanceSuccessCommand : Command
    {
        public ResponseChangeAppearanceSuccessCommand()
        {
        }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public ChangeAppearanceRequestSignal ChangeAppearanceRequestSignal { get; private set; }

        [Inject]
        public ServerResponseChangeAppearance ParamServerResponseChangeAppearance { get; private set; }

        public override void Execute()
        {
            ResourcesModel.SetPlayerResources(ParamServerResponseChangeAppearance.CurrentResources);
            // Values are passed as received, so a skin, dice or avatar missing from the reply
            // stays unset in the request data.
            ChangeAppearanceRequestSignal.Dispatch(new ChangeAppearanceRequestData
                                                    {
                                                        CurrentSkinId = ParamServerResponseChangeAppearance.CurrentSkinId,
                                                        CurrentDiceId = ParamServerResponseChangeAppearance.CurrentDiceId,
                                                        CurrentAvatar = ParamServerResponseChangeAppearance.CurrentAvatar
                                                    });
        }
    }
}
