/*
 * Maps each QuestType to the event name used for analytics. Any value not listed returns the
 * literal string "Null", never a null reference.
 */
namespace BoardKings.Building
{
	public static class QuestTypeExtensions
	{
		public static string AnalyticEventName(this QuestType qt)
		{
			switch (qt)
			{
			case QuestType.CityUpgrade:
				return "Mayor_Quest";
			case QuestType.Repair:
				return "Fix";
			case QuestType.Regular:
				return "Regular_Building";
			case QuestType.Dependency:
				return "Dependency_Building";
			case QuestType.Expansion:
				return "Expansion_Building";
			case QuestType.NewLayout:
				return "New_Layout";
			case QuestType.QuickExpansion:
				return "Quick_Expansion";
			case QuestType.QuickRecovery:
				return "Quick_Fix";
			default:
				return "Null";
			}
		}
	}
}
