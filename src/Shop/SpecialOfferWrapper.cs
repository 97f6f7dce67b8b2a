/*
 * Pairs special-offer data, held by the DataImageWrapper base, with the SaleTimer passed in.
 */
using BoardKings.Timing.SaleTimer;
using Utils.GUI;

namespace BoardKings.Shop
{
    public class SpecialOfferWrapper : DataImageWrapper<SpecialOfferData>
    {
        public SpecialOfferWrapper(SpecialOfferData relatedData, SaleTimer saleTimer) : base(relatedData)
        {
            SaleTimer = saleTimer;
        }

        public SaleTimer SaleTimer { get; private set; }
    }
}
