/*
 * Failure signal carrying the server response, which is null when an in-app billing purchase
 * fails.
 */
using MideRel.Extensions;
using MideRel.ServerComms.GameServerComms;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Shop.Communication.Signals
{
    public class PostFailedItemPurchaseSignal : Signal<Response<ServerResponsePurchaseItem>>
    {
    }
}
