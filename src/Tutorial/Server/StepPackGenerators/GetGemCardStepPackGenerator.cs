/*
 * Supplies the gem card pack: one throw to a card building, whose callback hands out a premium
 * card worth the price of the cheapest energy bundle in the shop.
 */
using System.Linq;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Shop;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
	public class GetGemCardStepPackGenerator : BaseStepPackGenerator<TutorialGetCardCommand>
	{
		public GetGemCardStepPackGenerator()
		{
		}

		protected override IBakedResponse[] GetBakedResponses()
		{
			return new IBakedResponse[] {
				StepGenerationUtils.GenerateDiceThrowToBuildingOfType(BuildingType.Card, (playerData, context, response) => {
					// First throws InvalidOperationException if no bundle's first item is energy.
					// OrderBy is stable, so on equal prices the earlier shop entry wins. For
					// example, energy bundles priced 50 and 20 give a card worth 20 premium
					// currency.
					ItemsBundle selectedBundle = context.ShopModel.ShopItems
						.Where(item => item.FirstItem.ItemType == PurchaseItemType.Energy)
						.OrderBy(item => item.Price)
						.First();
					BKResource resource = new BKResource { PremiumCurrency = selectedBundle.Price };
					CardData card = new CardData() { Type = CardType.Premium, GainedResources = resource };
					response.Card = card;
				})
			};
		}
	}
}
