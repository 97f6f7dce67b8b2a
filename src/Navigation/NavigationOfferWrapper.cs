/*
 * Pairs a navigation offer with its sale timer. The sprite has a public setter, unlike the other
 * two properties, and NavigationButtonMediator treats a null sprite the same as having no offer.
 */
using BoardKings.Timing.SaleTimer;
using UnityEngine;

namespace BoardKings.Navigation
{
    public class NavigationOfferWrapper
    {
        public NavigationOffer NavigationOffer { get; private set; }
        public SaleTimer SaleTimer { get; private set; }
        public Sprite NavigationSprite { get; set; }

        public NavigationOfferWrapper(NavigationOffer serverData, SaleTimer saleTimer)
        {
            NavigationOffer = serverData;
            SaleTimer = saleTimer;
        }
    }
}
