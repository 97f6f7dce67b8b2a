/*
 * Carries a server purchase response together with the source that started the purchase, for the
 * command that handles the response.
 */
using MideRel.Extensions;
using MideRel.ServerComms.GameServerComms;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class ResponseItemPurchaseSignal : Signal<Response<ServerResponsePurchaseItem>, PurchaseItemSourceType>
    {
    }
}
