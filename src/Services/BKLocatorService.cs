/*
 * Maps a BKLocationType to a world position using the display manager, board model, player model
 * and train service. Every branch returns Vector3.zero when its data is missing, and any type
 * without a case gets the same fallback.
 */
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.TrainSystem;
using BoardKings.Types;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Services {
    public class BKLocatorService : IDisplayBorrower, IBKLocatorService {

        private static readonly Vector3 FallbackLocation = Vector3.zero;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        public Vector3 GetLocation(BKLocationType location) {

            switch (location) {
                case BKLocationType.Avatar:
                    return GetAvatarLocation();
                case BKLocationType.CurrentBuilding:
                    return GetCurrentBuildingLocation();
                case BKLocationType.CurrentTile:
                    return GetCurrentTileLocation();
                case BKLocationType.Train:
                    return GetTrainLocation();
                default:
                    return FallbackLocation;
            }
        }

        private Vector3 GetAvatarLocation() {

            // The displayer is borrowed with this service as borrower and handed back after the
            // position is read; a null borrow returns early with nothing to give back.
            IMainPlayerDisplayer avatarDisplayer = DisplayManager.BorrowDisplayer<IMainPlayerDisplayer>(this);
            if (avatarDisplayer == null) {
                return FallbackLocation;
            }
            var result = avatarDisplayer.GetPlayerTransform().position;
            DisplayManager.ReturnDisplayer(avatarDisplayer, this);
            return result;
        }

        private Vector3 GetCurrentTileLocation() {

            // Only a null or empty PathTiles is checked; the index itself must be valid for
            // GetPathTile.
            int currentTileIndex = PlayerModel.CurrentOnBoardIndex;
            if (BoardModel.PathTiles.IsNullOrEmpty()) {
                return FallbackLocation;
            }

            return BoardModel.GetPathTile(currentTileIndex).Position;
        }

        private Vector3 GetCurrentBuildingLocation() {

            int currentTileIndex = PlayerModel.CurrentOnBoardIndex;
            // Uses the same player tile index as GetCurrentTileLocation but asks for the building
            // attached to that tile, which may be null.
            Building.BuildingTileData building = BoardModel.GetAttachedBuilding(currentTileIndex);
            if (building == null) {
                return FallbackLocation;
            }
            return building.Position;
        }

        private Vector3 GetTrainLocation() {
            Transform trainTransform = TrainSystemService.TrainTransform;
            // Unity's overloaded == also treats a destroyed Transform as null, so a destroyed
            // train yields the fallback as well.
            if (trainTransform == null) {
                return FallbackLocation;
            }
            return trainTransform.position;
        }
    }
}
