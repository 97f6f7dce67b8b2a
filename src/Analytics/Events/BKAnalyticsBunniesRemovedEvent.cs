/*
 * Names the bunny-removed event Bunny_Remove, passing the bunny type to the shared base.
 */
namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsBunniesRemovedEvent : BaseBKAnalyticsBunniesChangedEvent
	{

		public BKAnalyticsBunniesRemovedEvent(ChangedBunnyType bunnyType)
			: base(bunnyType, "Bunny_Remove")
		{
		}
	}
}
