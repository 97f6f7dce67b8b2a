/*
 * Plain data holders for train list rows. TrainListItemData bundles what a row needs to draw a
 * player and raise its click signal, while TrainListItemWrapper tags a list entry as a player row
 * or as another TrainListItemType.
 */
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
	public class TrainListItemData
	{
		public IProfilePictureLoader ProfilePictureLoader;
		public BasePlayer Player;
		public TravelType TravelType;
		public TrainUIPlayerButtonClickedSignal OnClickSignal;
		public TrainListItemType ItemType;
		public bool IsFriend;
	}

	public class TrainListItemWrapper
	{
		public TrainListItemWrapper(BasePlayer playerData)
		{
			PlayerData = playerData;
			ItemType = TrainListItemType.Player;
		}

		/// <summary>
		/// Non-player rows leave PlayerData null.
		/// </summary>
		public TrainListItemWrapper(TrainListItemType itemType)
		{
			ItemType = itemType;
		}

		public BasePlayer PlayerData { get; private set; }
		public TrainListItemType ItemType { get; private set; }
	}
}
