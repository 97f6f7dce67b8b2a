/*
 * What a train list click reports: the player, travel type, suggestion flag, revenge end and row
 * type.
 */
using BoardKings.Mingleboard.Data;
using BoardKings.Player;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
	public class TrainPlayerClickData
	{
		public BasePlayer Player;
		public TravelType TravelType;
		public bool IsSuggested;
		public long? RevengeTimeEndTimeStamp;
		public TrainListItemType ItemType;
	}
}
