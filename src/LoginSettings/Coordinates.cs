/*
 * An X and Y float offset, used by PromotionButton and PromotionPopupData.
 */
namespace BoardKings.LoginSettings
{
	public class Coordinates
	{
		public float XOffset { get; set; }
		
		public float YOffset { get; set; }
	}
}
