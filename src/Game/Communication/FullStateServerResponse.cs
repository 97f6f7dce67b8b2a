using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Game.Communication
{
	/// <summary>
	/// Base of every response: the parts of the state the server sends when the client's state differs from its own.
	/// </summary>
	public class FullStateServerResponse
	{
		public BKResource? FullPlayerResources { get; set; }
		public int? NewPlayerPosition { get; set; }
		public IList<RemotePathTileData> FullRemoteBoardTileData { get; set; }
		public BoardData FullPlayerBoard { get; set; }
		public List<BuildingUpgradeData> FullQuests { get; set; }

		public bool HasFullStateUpdates()
		{
			return FullPlayerResources.HasValue || NewPlayerPosition.HasValue || FullRemoteBoardTileData != null
				|| FullPlayerBoard != null || FullQuests != null;
		}
	}
}
