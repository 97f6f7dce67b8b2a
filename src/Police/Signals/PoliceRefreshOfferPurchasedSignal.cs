/*
 * Carries purchased cop positions; the mediator sorts and consumes this list in place.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class PoliceRefreshOfferPurchasedSignal : Signal<List<byte>>
    {
    }
}
