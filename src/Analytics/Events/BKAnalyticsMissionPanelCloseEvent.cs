/*
 * Records how the quest panel was closed and how many quests were completed, sending the trigger
 * as its enum name such as Exit.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsMissionPanelCloseEvent : BaseBKAnalyticsSessionEvent
	{

		public BKAnalyticsMissionPanelCloseEvent(int completedQuests, CloseTrigger closeTrigger)
			: base("Quest_Panel_Close")
		{
			TotalQuestsCompleted = completedQuests;
			TriggeredBy = closeTrigger.ToString();
		}

		public enum CloseTrigger
		{
			Inventory,
			Landmarks,
			Exit
		}

		public string TriggeredBy { get; private set; }

		[DefaultValue(0)]
		public int TotalQuestsCompleted { get; private set; }

	}

}
