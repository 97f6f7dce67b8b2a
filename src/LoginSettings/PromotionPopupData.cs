/*
 * Data for a promotion popup: background URL, center offset, buttons, an item bundle with its gem
 * price, a description and a popup id.
 */
using BoardKings.Shop;

namespace BoardKings.LoginSettings
{
	public class PromotionPopupData
	{
		public string BackgroundUrl { get; set; }
		
		public int GemPriceForItemBundle { get; set; }

		public Coordinates CenterCoordinates { get; set; }

		public PromotionButton[] Buttons { get; set; }
		
		public ItemsBundle ItemBundle { get; set; }
		
		public string PromoDescription { get; set; }
		
		public string PromoPopupID { get; set; }
	}
}
