/*
 * A MinglePlayer extended with an optional revenge end timestamp and a close price.
 */
using BoardKings.Economy;
using BoardKings.Player;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
	public class RevengeListMinglePlayerEntry : MinglePlayer
	{
		public long? RevengeTimeEndTimeStamp { get; set; }
		public BKResource ClosePrice { get; set; }
	}
}
