/*
 * Mutable payload for upgrade requests: the quest, the displayed price, an origin flag and a
 * completion promise.
 */
using BoardKings.Economy;
using RSG;

namespace BoardKings.Building.Signals
{
	public class BuildingUpgradeRequestContext
	{
		public BaseQuestData QuestData;

		public BKResource VisualPrice;

		public bool IsFromQuestMenu;

		public Promise CallbackPromise;
	}
}
