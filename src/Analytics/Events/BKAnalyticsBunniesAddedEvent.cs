/*
 * Names the bunny-added event Bunny_Add, passing the bunny type to the shared base.
 */
namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsBunniesAddedEvent : BaseBKAnalyticsBunniesChangedEvent
	{

		public BKAnalyticsBunniesAddedEvent(ChangedBunnyType bunnyType)
			: base(bunnyType, "Bunny_Add")
		{
		}
	}
}
