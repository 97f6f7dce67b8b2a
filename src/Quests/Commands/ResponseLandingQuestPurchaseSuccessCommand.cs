/*
 * Applies a successful landing-quest purchase reply. It stores the resources the server sent, then
 * handles each optional part that is present: it moves a regular cop to the given path tile,
 * updates the landing quest, and sets the cop refresh offer price.
 */
namespace BoardKings.Quests.Commands
{
    using BoardKings.Building;
    using BoardKings.Economy;
    using BoardKings.Police;
    using BoardKings.Police.Signals;
    using BoardKings.Player.Signals;
    using strange.extensions.command.impl;

    public class ResponseLandingQuestPurchaseSuccessCommand : Command
    {
        #region Injectors
        [Inject]
        public ILandingQuestManager LandingQuestManager { get; set; }

        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public ServerResponseLandingQuestPurchase ServerResponseLandingQuestPurchase { get; set; }

        [Inject]
        public ILocalPlayerPoliceModel PoliceModel { get; private set; }

        #endregion

        #region Core

        public override void Execute()
        {            
            // Resources are always replaced, whether or not any optional part is present.
            ResourcesModel.SetPlayerResources(ServerResponseLandingQuestPurchase.CurrentResources);
            
            if(ServerResponseLandingQuestPurchase.NewCopPosition != null)
            {
                DispatchPoliceToTileSignal.Dispatch(new DispatchPoliceToTileSignalContext()
                {
                    PathTileIndex = ServerResponseLandingQuestPurchase.NewCopPosition.Value,
                    CopType = CopType.RegularCop
                });
            }
            
            if(ServerResponseLandingQuestPurchase.LandingQuest != null)
            {
                this.LandingQuestManager.UpdateLandingQuest(ServerResponseLandingQuestPurchase.LandingQuest);
            }

            if (ServerResponseLandingQuestPurchase.CopOfferPrice != null)
            {
                PoliceModel.PoliceRefreshOfferPrice = ServerResponseLandingQuestPurchase.CopOfferPrice.Value;
            }

            // Dispatched last, so listeners see every update at once; it fires even when no
            // optional part was present.
            this.PlayerDataChangedSignal.Dispatch();
        }
        #endregion
    }
}
