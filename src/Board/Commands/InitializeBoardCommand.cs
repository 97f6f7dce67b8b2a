/*
 * Strange IoC command that loads injected BoardData. It resets the tile controllers and damage
 * service, initializes the board model, sets the bunny count, builds the path and building
 * wrappers, and then dispatches BoardInitializedSignal. The order matters: BoardModel.Initialize
 * must run before the wrappers are built, because their indices wrap by the loaded tile count.
 * Listeners of the signal then see fully built wrappers. For a board with an owner, the stored
 * mingle tile types are applied after the path tiles exist.
 */
using BoardKings.Board.Data;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Building.Damage;
using BoardKings.Mingleboard.Data;
using BoardKings.Population;
using MideRel.Extensions;
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace BoardKings.Board.Commands {
    public class InitializeBoardCommand : Command {
        #region Properties
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public IPopulationService PopulationService { get; private set; }

        [Inject]
        public IBuildingTileController BuildingTileController { get; private set; }
        
        [Inject]
        public IPathTileController PathTileController { get; private set; }

        [Inject]
        public IDamageService DamageService { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }

        [Inject]
        public BoardInitializedSignal BoardInitializedSignal { get; private set; }

        [Inject]
        public BoardData ParamLoadedBoardData { get; private set; }
        #endregion

        #region Command
        public override void Execute() {

            PathTileController.Reset();
            BuildingTileController.Reset();

            DamageService.Initialize();

            // Must come before InitializeTileWrappers, which relies on the loaded tile count for
            // modulo indexing.
            BoardModel.Initialize(ParamLoadedBoardData);

            PopulationService.InitNumberOfBunnies(ParamLoadedBoardData.NumberOfBunnies);

            InitializeTileWrappers();

            BoardInitializedSignal.Dispatch();
        }

        private void InitializeTileWrappers() {
            BoardModel.InitializePathTiles(ParamLoadedBoardData.Tiles);
            BoardModel.InitializeBuildingsTiles(ParamLoadedBoardData.Buildings, ParamLoadedBoardData.Tiles);

            // IsOwnBoard reads BoardOwner, so it must be set before this command runs.
            if(!BoardModel.IsOwnBoard) {
                DistributeMingleTiles();
            }
        }

        /// <summary>
        /// Applies the current mingle tile type distribution to the newly loaded path tiles
        /// </summary>
        private void DistributeMingleTiles() {
            IList<RemotePathTileData> types = BoardModel.CurrenMingleTileTypeDistribution;
            if(types.IsNullOrEmpty()) {
                return;
            }

            // Types are assigned by position, and GetPathTile wraps by tile count, so with 22
            // types and 20 tiles, entries 20 and 21 overwrite tiles 0 and 1.
            for(byte i = 0; i < types.Count; i++) {
                var pathTile = BoardModel.GetPathTile(i);
                pathTile.MingleTileType = types[i].Type;
            }
        }
        #endregion
    }
}
