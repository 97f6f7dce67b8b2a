/*
 * Request body that asks the game server to buy a bundle by its ID.
 */
using BoardKings.Game.Communication;

namespace BoardKings.GUI.Shop.Communication.ServerObjects {
    public class ServerRequestPurchaseItem : BaseServerResourceRequest {
        public string ItemsBundleIdToPurchase;
    }

}
