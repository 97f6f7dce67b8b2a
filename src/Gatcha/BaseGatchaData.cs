/*
 * Carries one vending machine box offer: its buy token, box type, optional skin variation,
 * personalization flag and price.
 */
using BoardKings.Economy;
using BoardKings.Utils;

namespace BoardKings.Gatcha
{
    public class BaseGatchaData
    {
        public string BuyToken { get; set; }
        
        public GatchaBoxType BoxType { get; set; }
        
        public int? SkinVariation { get; set; }

        public bool IsPersonalized { get; set; }

        public BKResource Price { get; set; }

        /// <summary>
        /// Returns a new instance with the box type, skin variation, price and buy token taken from
        /// this one.
        /// </summary>
        public BaseGatchaData Copy()
        {
            return new BaseGatchaData
            {
                BoxType = BoxType, SkinVariation = SkinVariation, Price = Price, BuyToken = BuyToken
            };
        }
    }
}
