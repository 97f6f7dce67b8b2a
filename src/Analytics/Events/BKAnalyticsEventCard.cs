/*
 * Builds a card analytics event from card data, copying the gained resources into named totals.
 */
using System.ComponentModel;
using BoardKings.Cards;
using BoardKings.Economy;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsEventCard : BaseBKAnalyticsSessionEvent
	{
		public string CardType;
		[DefaultValue(0)]
		public long TotalCashEarned;
		[DefaultValue(0)]
		public int TotalGemsEarned;
		[DefaultValue(0)]
		public long TotalCoinsEarned;
		[DefaultValue(0)]
		public int TotalRollsEarned;
		[DefaultValue(0)]
		public int TotalPoliceEarned;

		public string TriggerdBy;

		public BKAnalyticsEventCard(CardData cardData)
			: base("Card")
		{
			CardType = cardData.Type.ToString();
			// Resources map as they stand: Cash to cash, PremiumCurrency to gems, Keys to coins
			// and Energy to rolls.
			TotalCashEarned = cardData.GainedResources.Cash;
			TotalGemsEarned = cardData.GainedResources.PremiumCurrency;
			TotalCoinsEarned = cardData.GainedResources.Keys;
			TotalRollsEarned = cardData.GainedResources.Energy;

			// A Cop card counts as one police earned; every other type leaves 0.
			if (cardData.Type == BoardKings.Cards.CardType.Cop)
			{
				TotalPoliceEarned = 1;
			}
		}
	}
}
