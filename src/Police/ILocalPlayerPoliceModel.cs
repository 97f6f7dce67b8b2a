/*
 * Holds the local player's police count and refresh offer price, with an initializer for the
 * price.
 */
namespace BoardKings.Police 
{
    public interface ILocalPlayerPoliceModel
    {
        int PoliceCount { get; set; }
        int PoliceRefreshOfferPrice { get; set; }

        void InitializePoliceRefreshOfferPrice(int offerPrice);
    }
}
