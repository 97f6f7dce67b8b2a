/*
 * Keeps the board's police state and the police car visuals in step. Signals from board creation,
 * landmarks, purchases, jailing and UI flows arrive here. Each handler first edits the path tiles'
 * HasCop and CopType flags in the board model, then asks the injected PoliceManagerView to
 * animate, spawn or remove cars. LocalPlayerPoliceModel.PoliceCount is adjusted as regular cops
 * are added, removed or recounted. Regular cops start on the path tile linked to the police
 * station building and drive forward around the looped path to their target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Core;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Gatcha.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.LayoutTransition;
using BoardKings.Path.Data;
using BoardKings.Player.Signals;
using BoardKings.Police.Signals;
using BoardKings.Quests.Signals;
using BoardKings.ResourcesIndication;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public class PoliceManagerMediator : Mediator
    {
        /// <summary>
        /// Seconds waited after each dispatch in DispatchMultiplePoliceInDelay; with three tiles
        /// the cars leave at 0, 0.5 and 1.0 seconds.
        /// </summary>
        private const float DELAY_BETWEEN_POLICE_DISPATCHES = 0.5f;

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public ITransitionSequenceService TransitionSequenceService { get; private set; }

        [Inject]
        public JailPlayerSignal JailPlayerSignal { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; private set; }

        [Inject]
        public DispatchMultiplePoliceToTilesSignal DispatchMultiplePoliceToTilesSignal { get; private set; }

        [Inject]
        public RefreshPoliceCarsSignal RefreshPoliceCarsSignal { get; private set; }

        [Inject]
        public PoliceManagerView MediatedPoliceManagerView { get; private set; }

        [Inject]
        public LandingQuestUpdatedSignal LandingQuestUpdatedSignal { get; private set; }

        [Inject]
        public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }

        [Inject]
        public PoliceRefreshOfferPurchasedSignal PoliceRefreshOfferPurchasedSignal { get; private set; }

        [Inject]
        public GatchaStateChanged GatchaStateChanged { get; private set; }

        /// <summary>
        /// Each AddListener here has a matching RemoveListener in OnRemove, so a new signal must be
        /// added in both places or its listener stays attached.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            BoardCreationFinishedSignal.AddListener(OnBoardInitialized);
            DispatchPoliceToTileSignal.AddListener(OnDispatchPoliceSignal);
            JailPlayerSignal.AddListener(OnJailPlayer);
            DispatchMultiplePoliceToTilesSignal.AddListener(DispatchMultiplePolice);
            RefreshPoliceCarsSignal.AddListener(RefreshPoliceCarsOnAllPathTiles);
            LandmarkActionPerformedSignal.AddListener(OnLandmarkActionPerformed);
            PoliceRefreshOfferPurchasedSignal.AddListener(OnPoliceRefreshOfferPurchased);
            TransitionSequenceService.OpenBoxFlowStartedSignal.AddListener(HideAllPolice);
            TransitionSequenceService.OpenBoxFlowEndedSignal.AddListener(ShowAllPolice);
            GatchaStateChanged.AddListener(OnGatchaStateChanged);
        }

        public override void OnRemove()
        {
            JailPlayerSignal.RemoveListener(OnJailPlayer);
            BoardCreationFinishedSignal.RemoveListener(OnBoardInitialized);
            DispatchPoliceToTileSignal.RemoveListener(OnDispatchPoliceSignal);
            RefreshPoliceCarsSignal.RemoveListener(RefreshPoliceCarsOnAllPathTiles);
            DispatchMultiplePoliceToTilesSignal.RemoveListener(DispatchMultiplePolice);
            LandmarkActionPerformedSignal.RemoveListener(OnLandmarkActionPerformed);
            PoliceRefreshOfferPurchasedSignal.RemoveListener(OnPoliceRefreshOfferPurchased);
            TransitionSequenceService.OpenBoxFlowStartedSignal.RemoveListener(HideAllPolice);
            TransitionSequenceService.OpenBoxFlowEndedSignal.RemoveListener(ShowAllPolice);
            GatchaStateChanged.RemoveListener(OnGatchaStateChanged);
            base.OnRemove();
        }

        /// <summary>
        /// Once the board is built, cars are redrawn from the model's tile flags rather than
        /// animated in.
        /// </summary>
        private void OnBoardInitialized()
        {
            RefreshPoliceCarsOnAllPathTiles();
        }

        /// <summary>
        /// Only a Revert of a landmark whose bonus is CopGeneration removes its cop; other actions
        /// and unknown landmark ids return early. SingleOrDefault expects at most one tile holding
        /// a landmark cop and throws if it finds more.
        /// </summary>
        private void OnLandmarkActionPerformed(LandmarkActionPerformedSignalContext signalContext)
        {
            if (signalContext.ActionType != LandmarkActionType.Revert) return;
            
            var landmark = LandmarkService.GetLandmarkData(signalContext.LandmarkId);

            if (landmark == null) return;
            if (landmark.Data.BonusType != LandmarkBonusType.CopGeneration) return;

            var tileToRemovePoliceFrom = BoardModel.PathTiles.SingleOrDefault(PathTileContainsLandmarkCop());
            if (tileToRemovePoliceFrom != null)
            {
                RemovePoliceFromPathTile(tileToRemovePoliceFrom);
            }
        }

        /// <summary>
        /// Moves the regular cops to the purchased positions; the list is sorted and consumed in
        /// place, so the caller's list changes. Example: positions [12, 3, 7] with cops on 3, 5 and
        /// 9: sorting gives [3, 7, 12], the cop on 3 stays and strikes 3, leaving [7, 12]; the cop
        /// on 5 goes to 7 and the cop on 9 to 12. PoliceCount is left alone because cops are only
        /// relocated.
        /// </summary>
        private void OnPoliceRefreshOfferPurchased(List<byte> newCopPositions)
        {
            newCopPositions.Sort();

            var copPathTiles = BoardModel.PathTiles.Where(PathTileContainsRegularCop());

            var copPathTilesToRemove = new List<PathTileViewData>();
            foreach (var pathTile in copPathTiles)
            {
                var pathTilePosition = (byte)pathTile.PathTileIndex;

                if (newCopPositions.Contains(pathTilePosition))
                {
                    // Local player cops remain in place
                    newCopPositions.Remove(pathTilePosition);
                }
                else
                {
                    // This player's other cops will be removed and moved to the new positions
                    copPathTilesToRemove.Add(pathTile);
                }
            }

            // Stops once positions run out, so surplus cops stay where they are; surplus positions
            // are ignored.
            foreach (var pathTile in copPathTilesToRemove)
            {
                if (newCopPositions.Count <= 0) break;

                // To avoid points collection by prior cop, we'll set presence to false before dispatching
                pathTile.PathTile.HasCop = false;
                pathTile.PathTile.CopType = null;

                var targetPathTileId = newCopPositions[0];

                DispatchPoliceToPathTile(pathTile, targetPathTileId);
                newCopPositions.RemoveAt(0);
            }
        }

        /// <summary>
        /// Marks the target tile first, then builds the route: every tile after the origin,
        /// wrapping from the last index to 0, up to and including the target. Example with 20
        /// tiles, origin 18, target 2: the path is 19, 0, 1, 2. If origin equals target the loop
        /// runs a full lap. The origin tile's flags are left to the caller.
        /// </summary>
        private void DispatchPoliceToPathTile(PathTileViewData originPathTile, int targetPathTileId)
        {
            var targetPathTile = BoardModel.GetPathTile(targetPathTileId);
            targetPathTile.PathTile.HasCop = true;
            targetPathTile.PathTile.CopType = CopType.RegularCop;

            var path = new List<PathTileViewData>();
            for (var currentPathTileIndex = (originPathTile.PathTileIndex + 1) % BoardModel.PathTileCount;
                currentPathTileIndex != targetPathTileId;
                currentPathTileIndex = (currentPathTileIndex + 1) % BoardModel.PathTileCount)
            {
                path.Add(BoardModel.GetPathTile(currentPathTileIndex));
            }
            path.Add(targetPathTile);

            MediatedPoliceManagerView.DispatchPoliceToTile(originPathTile, path, BoardModel.IsOwnBoard);
        }

        private void OnJailPlayer(int pathTileIndex)
        {
            var pathTileView = BoardModel.GetPathTile(pathTileIndex);
            RemovePoliceFromPathTile(pathTileView);
        }

        /// <summary>
        /// The view call must come before CopType is cleared, because
        /// PoliceManagerView.RemovePoliceFromTile chooses the regular or landmark car from that
        /// value and returns early when it is null. Only a regular cop on the player's own board
        /// lowers PoliceCount.
        /// </summary>
        private void RemovePoliceFromPathTile(PathTileViewData pathTileView)
        {
            var isRegularCop = pathTileView.PathTile.CopType.HasValue && pathTileView.PathTile.CopType.Value == CopType.RegularCop;
            if (isRegularCop && BoardModel.IsOwnBoard)
            {
                LocalPlayerPoliceModel.PoliceCount--;
            }

            MediatedPoliceManagerView.RemovePoliceFromTile(pathTileView);
            pathTileView.PathTile.HasCop = false;
            pathTileView.PathTile.CopType = null;
        }

        private void HideAllPolice()
        {
            MediatedPoliceManagerView.HideAllPolice();
        }

        private void ShowAllPolice()
        {
            MediatedPoliceManagerView.ShowAllPolice();
        }

        /// <summary>
        /// Redraws every car from the model: all tiles with HasCop, minus landmark-cop tiles whose
        /// linked building no longer has a landmark id. On the own board PoliceCount is then reset
        /// to the number of regular cops in that list, so it matches what was just drawn.
        /// </summary>
        private void RefreshPoliceCarsOnAllPathTiles()
        {
            var policeTiles = BoardModel.PathTiles.Where(pathTileView => pathTileView.PathTile.HasCop).ToList();
            policeTiles.RemoveAll(tile =>
                tile.PathTile.CopType.HasValue && tile.PathTile.CopType.Value == CopType.LandmarkCop &&
                !IsLandmarkOnTile(tile));

            MediatedPoliceManagerView.RefreshPoliceCarsOnPathTiles(policeTiles, BoardModel.IsOwnBoard);

            if (BoardModel.IsOwnBoard)
            {
                LocalPlayerPoliceModel.PoliceCount = policeTiles.Count(PathTileContainsRegularCop());
            }
        }

        /// <summary>
        /// LinkedBuildingIndex is used directly as an index into BuildingTiles; the tile counts as
        /// having a landmark when that building has a LandmarkId.
        /// </summary>
        private bool IsLandmarkOnTile(PathTileViewData tile)
        {
            return BoardModel.BuildingTiles[tile.PathTile.LinkedBuildingIndex].BuildingData.LandmarkId.HasValue;
        }

        /// <summary>
        /// Returned as a predicate so Where and Count can share it; a tile matches only when HasCop
        /// is set and CopType is RegularCop.
        /// </summary>
        private System.Func<PathTileViewData, bool> PathTileContainsRegularCop()
        {
            return pathTileView => pathTileView.PathTile.HasCop && pathTileView.PathTile.CopType.HasValue && pathTileView.PathTile.CopType.Value == CopType.RegularCop;
        }

        private System.Func<PathTileViewData, bool> PathTileContainsLandmarkCop()
        {
            return pathTileView => pathTileView.PathTile.HasCop && pathTileView.PathTile.CopType.HasValue && pathTileView.PathTile.CopType.Value == CopType.LandmarkCop;
        }

        /// <summary>
        /// A null list is ignored; otherwise the dispatches run as a coroutine on this mediator, so
        /// they stop if its GameObject is disabled or destroyed.
        /// </summary>
        private void DispatchMultiplePolice(List<byte> policeTiles)
        {
            if (policeTiles == null)
            {
                return;
            }

            StartCoroutine(DispatchMultiplePoliceInDelay(policeTiles, DELAY_BETWEEN_POLICE_DISPATCHES));
        }

        private IEnumerator DispatchMultiplePoliceInDelay(List<byte> policeTiles, float delay)
        {
            // One WaitForSeconds instance is reused for every pause; a wait follows each dispatch
            // including the last.
            var delayObject = new WaitForSeconds(delay);

            for (var i = 0; i < policeTiles.Count; i++)
            {
                DispatchPoliceFromStationToPathTile(policeTiles[i]);
                yield return delayObject;
            }
        }

        /// <summary>
        /// Regular cops drive out from the police station, landmark cops appear directly on their
        /// tile; any other CopType throws.
        /// </summary>
        private void OnDispatchPoliceSignal(DispatchPoliceToTileSignalContext dispatchPoliceData)
        {
            switch (dispatchPoliceData.CopType)
            {
                case CopType.RegularCop:
                    DispatchPoliceFromStationToPathTile(dispatchPoliceData.PathTileIndex);
                    break;
                case CopType.LandmarkCop:
                    DispatchLandmarkPolice(dispatchPoliceData.PathTileIndex);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Sets the tile flags, shows the single landmark car there with its animation, and sends
        /// an analytics event with the tile index.
        /// </summary>
        private void DispatchLandmarkPolice(int pathTileIndex)
        {
            var pathTile = BoardModel.GetPathTile(pathTileIndex);
            pathTile.PathTile.HasCop = true;
            pathTile.PathTile.CopType = CopType.LandmarkCop;
            MediatedPoliceManagerView.DispatchLandmarkPolice(pathTile, playAnimation: true);
            var analyticsEvent = new BKAnalyticsEventLandmarkPoliceDeployed(pathTileIndex);
            AnalyticsManager.SendSessionEvent(analyticsEvent);
        }

        /// <summary>
        /// The origin is the path tile linked to the first building of type Police. A +1 cops
        /// indicator appears at that tile, PoliceCount rises by one whichever board is shown, and
        /// LandingQuestUpdatedSignal is dispatched.
        /// </summary>
        private void DispatchPoliceFromStationToPathTile(int pathTileIndex)
        {
            var policeId = BoardModel.BuildingTiles
                .FirstOrDefault(x => x.BuildingData.Type == BuildingType.Police)
                .BuildingIndex;
            var pathTileWithPoliceStation = BoardModel.PathTiles
                .FirstOrDefault(x => x.PathTile.LinkedBuildingIndex == policeId);

            DispatchPoliceToPathTile(pathTileWithPoliceStation, pathTileIndex);
            var resourceIndicationContext = new ResourceIndicationContext
            {
                ResourceType = ResourceType.Cops,
                ResourceAmount = 1,
                WorldPosition = pathTileWithPoliceStation.Position
            };
            ResourcesIndicationService.IndicateResources(resourceIndicationContext);

            LocalPlayerPoliceModel.PoliceCount++;
            LandingQuestUpdatedSignal.Dispatch();
        }

        /// <summary>
        /// Hides the cars while the gatcha is shown and shows them again when it closes.
        /// </summary>
        private void OnGatchaStateChanged(bool gatchaShown)
        {
            if (gatchaShown)
            {
                HideAllPolice();
            }
            else
            {
                ShowAllPolice();
            }
        }
    }
}
