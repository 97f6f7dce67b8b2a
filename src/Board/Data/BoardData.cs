/*
 * Serializable snapshot of one board: levels, identifiers, capacities, buildings, path tiles and
 * players. The constructor creates empty lists, so they are non-null unless assigned null later.
 * Clone copies the scalar fields, clones each building, tile and player through their own Clone,
 * and copies LayoutGameData by plain assignment. GetDataString appends every building's string,
 * then every tile's string together with its index.
 */
using System.Collections.Generic;
using System.Text;
using BoardKings.Building;
using BoardKings.Path.Data;
using BoardKings.Player.Remote;
using BoardKings.LayoutGame;

namespace BoardKings.Board.Data {
    [System.Serializable]
    public class BoardData {
        public BoardData() {
            Buildings = new List<BuildingData>();
            Tiles = new List<PathTileData>();
            Players = new List<RemotePlayerData>();
        }

        public int Level { get; set; }
        public int PLevel { get; set; }
        public string PublicBoardId { get; set; }
        public string LayoutId { get; set; }
        public List<BuildingData> Buildings { get; set; }
        public int Skin { get; set; }
        public List<PathTileData> Tiles { get; set; }
        public List<RemotePlayerData> Players { get; set; }
        public byte NumberOfBunnies { get; set; }

        public int CopCapacity { get; set; }
        public int PiggyBankLandCoinsCapacity { get; set; }
        public int TownHallGemsCapacity { get; set; }

        public int TargetLevel { get; set; }
        public LayoutGameData LayoutGameData { get; set; }

        public BoardData Clone() {
            BoardData boardData = new BoardData();
            boardData.NumberOfBunnies = NumberOfBunnies;
            boardData.Level = Level;
            boardData.PLevel = PLevel;
            boardData.PublicBoardId = PublicBoardId;
            boardData.Skin = Skin;
            boardData.LayoutId = LayoutId;
            boardData.TargetLevel = TargetLevel;
            boardData.CopCapacity = CopCapacity;
            boardData.PiggyBankLandCoinsCapacity = PiggyBankLandCoinsCapacity;
            boardData.TownHallGemsCapacity = TownHallGemsCapacity;
            // Plain assignment, not a Clone call, unlike the lists below.
            boardData.LayoutGameData = LayoutGameData;

            foreach(BuildingData buildingData in Buildings) {
                boardData.Buildings.Add(buildingData.Clone());
            }
            foreach(PathTileData pathData in Tiles) {
                boardData.Tiles.Add(pathData.Clone());
            }
            foreach(RemotePlayerData remotePlayerData in Players) {
                boardData.Players.Add(remotePlayerData.Clone());
            }
            return boardData;
        }

        public string GetDataString() {
            StringBuilder result = new StringBuilder();
            foreach(BuildingData buildingData in Buildings) {
                result.Append(buildingData.GetDataString());
            }

            // Each tile's list position is passed into its string.
            for(int i = 0; i < Tiles.Count; i++) {
                var pathTileData = Tiles[i];
                result.Append(pathTileData.GetDataString(i));
            }

            return result.ToString();
        }
    }
}
