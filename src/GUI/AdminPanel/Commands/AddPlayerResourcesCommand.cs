/*
 * Command that sends a PlayerResourcesFieldModel to the server through SetPlayerResources. On
 * success it merges the values into ResourcesModel and dispatches (true, null); on failure it
 * dispatches (false, exception message).
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.AdminPanel.Signals;
using strange.extensions.command.impl;
namespace BoardKings.GUI.AdminPanel.Commands 
{
    public class AddPlayerResourcesCommand : Command
    {
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; set; }
        [Inject] public PlayerResourcesFieldModel ParamPlayerResources { get; set; }
        [Inject] public ResponseSetResourcesSignal ResponseSetResourcesSignal { get; set; }
        [Inject] public IResourcesModel ResourcesModel { get; set; }

        public override void Execute()
        {
            var setResources = GameServerMediatorService.SetPlayerResources(ParamPlayerResources);

            // OnResponse runs when the server call resolves; a rejection goes to OnFailed.
            setResources.Then( OnResponse ).Catch( OnFailed );
        }

        void OnResponse(BaseServerResponse response) {
            // Each null field keeps the current model value. For example, Keys 1000, Gems null and
            // Rolls 5 with a model premium currency of 20 give 1000 keys, 20 premium currency and
            // 5 energy.
            var newCurrencyAmount = new BKResource
            {
                Keys = ParamPlayerResources.Keys ?? ResourcesModel.Keys,
                PremiumCurrency = ParamPlayerResources.Gems ?? ResourcesModel.PremiumCurrency,
                Energy = ParamPlayerResources.Rolls ?? ResourcesModel.Energy
            };
            ResourcesModel.SetPlayerResources( newCurrencyAmount );
            ResponseSetResourcesSignal.Dispatch( true, null );
        }

        void OnFailed(System.Exception exception) {
            ResponseSetResourcesSignal.Dispatch( false, exception.Message );
        }
    }
}
