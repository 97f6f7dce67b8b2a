/*
 * Holds two timing values, in seconds, for the police refresh offer.
 */
namespace BoardKings.Police
{
    public class PoliceRefreshOfferSettings
    {
        public int TimeFromSessionStartSeconds { get; set; }
        public int TimeToPoliceOfferDisappearSeconds { get; set; }
    }
}
