/*
 * Keeps the client catalog of landmarks and applies server results for buying, placing, removing
 * and collecting rewards. Buy, place and remove look up the landmark, hold a player engagement
 * lock and call the game server mediator. Only on an OK status do they change local flags, board
 * buildings, resources and quests, then dispatch signals and analytics. The settings Initialize
 * builds the dictionary and sorted list; the cap Initialize marks placed landmarks from the board,
 * so it only finds them once the dictionary is filled. Listeners track the landmark bar panel and
 * cap updates, and a layout transition clears every placed flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.Quests;
using BoardKings.Game.Communication;
using BoardKings.TrainSystem;
using BoardKings.Utils.GUI;
using RSG;

using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using MideRel.Logs;
using BoardKings.Services;
using BoardKings.Logs;
using BoardKings.LayoutTransition.Signals;

// ReSharper disable RedundantIfElseBlock

namespace BoardKings.Landmarks
{
	public class LandmarkService : ILandmarkService
	{
		private const string LOGGER_PREFIX = "LandmarkService";
		private const string PLACE_ERROR = "Couldn't complete place operation for landmark {0}";
		private const string REMOVE_ERROR = "Couldn't complete remove operation for landmark {0}";
		private const string BUY_ERROR = "Couldn't complete buy operation for landmark {0}";
		private const string COLLECT_REWARD_ERROR = "Couldn't complete collect reward operation for landmark {0}";

		/// <summary>
		/// Created in PostConstruct, so it is null before injection completes.
		/// </summary>
		private IJellyLogger _logger;

		/// <summary>
		/// Keyed by landmark id. Each settings Initialize replaces it, and a duplicate id makes the
		/// Add there throw.
		/// </summary>
		private Dictionary<int, Landmark> _landmarksDictionary = new Dictionary<int, Landmark>();
		/// <summary>
		/// Holds the same Landmark objects as the dictionary in CompareTo order; it is re-sorted
		/// after every flag change made by server actions.
		/// </summary>
		private List<Landmark> _sortedLandmarks = new List<Landmark>();

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public IQuestModel QuestModel { get; set; }

		[Inject]
		public IBKAnalyticsManager AnalyticsManager { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IPlayerEngagementService PlayerEngagementService { get; private set; }

		[Inject]
		public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public LandmarksCapUpdatedSignal LandmarksCapUpdatedSignal { get; private set; }

		[Inject]
		public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

		[Inject]
		public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

		[Inject]
		public ITrainSystemService TrainSystemService { get; private set; }

		[Inject]
		public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; private set; }

		[Inject]
		public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }


		/// <summary>
		/// Exposes the live sorted list, so callers see reordering without fetching again.
		/// </summary>
		public ICollection<Landmark> Landmarks => _sortedLandmarks;

		/// <summary>
		/// Recounted by walking the list on each access.
		/// </summary>
		public int NumberOfOwnedLandmarks => _sortedLandmarks.Count(x => x.IsOwned);

		public BKResource RevertPrice { get; private set; }

		public byte LandmarksCap { get; private set; }

		public int? NextLandmarksCapScore { get; private set; }

		/// <summary>
		/// True for any nonzero cap; a missing cap from the cap Initialize becomes 0.
		/// </summary>
		public bool IsLandmarksFeatureCapReached => LandmarksCap != 0;

		/// <summary>
		/// Locked while viewing another player's board, during the tutorial, or while on the train.
		/// </summary>
		public bool IsLandmarksFeatureLock => !BoardModel.IsOwnBoard || PlayerModel.IsOnTutorial || TrainSystemService.IsOnTrain;

		public bool IsLandmarksBarOpen { get; private set; }

		[PostConstruct]
		public void PostConstruct()
		{
			LandmarksCapUpdatedSignal.AddListener(OnLandmarkCapUpdate);

			UIPanelOpenedSignal.AddListener(OnUIPanelOpened);
			UIPanelClosedSignal.AddListener(OnUIPanelClosed);

			TransitionHasBegunSignal.AddListener(OnTransitionBegan);

			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
		}

		/// <summary>
		/// Clears placed flags but does not re-sort the list.
		/// </summary>
		private void OnTransitionBegan()
		{
			foreach (Landmark landmark in Landmarks)
			{
				landmark.IsPlaced = false;
			}
		}

		private void OnUIPanelOpened(UIPanelType panelType)
		{
			if (panelType == UIPanelType.LandmarkBar)
			{
				IsLandmarksBarOpen = true;
			}
		}

		private void OnUIPanelClosed(UIPanelType panelType)
		{
			if (panelType == UIPanelType.LandmarkBar)
			{
				IsLandmarksBarOpen = false;
			}
		}

		/// <summary>
		/// Returns null for an unknown id, which the public actions turn into a rejected promise.
		/// </summary>
		public Landmark GetLandmarkData(int landmarkId)
		{
			Landmark landmark;
			_landmarksDictionary.TryGetValue(landmarkId, out landmark);
			return landmark;
		}

		public IPromise BuyLandmark(int landmarkId)
		{
			Landmark landmark = GetLandmarkData(landmarkId);
			if (landmark == null)
			{
				// Rejected before any server call, so no engagement lock is taken on this path.
				return Promise.Rejected(new Exception(string.Format(BUY_ERROR, landmarkId)));
			}

			// The returned token must be handed back to ReleaseEngagement; the Finally below
			// releases it on success and on rejection alike.
			string engagementLock = PlayerEngagementService.RetainEngagement();
			
			return GameServerMediatorService
				.BuyLandmark(landmarkId)
				.Then(response =>
				{
					if (response.Result == ServerResponseStatusType.OK)
					{
						landmark.IsOwned = true;
						// Owning moves the landmark ahead of unowned ones, so the list is
						// re-sorted.
						_sortedLandmarks.Sort();

						ResourcesModel.SetPlayerResources(response.CurrentResources);
						PlayerDataChangedSignal.Dispatch();

						// Runs after IsOwned is set, so the owned count includes this purchase and
						// a count of 1 marks the first one.
						SendLandmarkBoughtAnalytics(landmark);

						return Promise.Resolved();
					}

					// Any non-OK status is logged and becomes a rejection with the buy message.
					string error = string.Format(BUY_ERROR, landmarkId);
					_logger.Log(error, LogLevelType.Error);
					return Promise.Rejected(new Exception(error));
				})
				.Finally(() => PlayerEngagementService.ReleaseEngagement(engagementLock));
		}

		public IPromise RemoveLandmark(int landmarkId, byte buildingIndex, BKAnalyticsLandmarkRemoveTriggerType removeTrigger)
		{
			Landmark landmark = GetLandmarkData(landmarkId);
			if (landmark == null)
			{
				return Promise.Rejected(new Exception(string.Format(REMOVE_ERROR, landmarkId)));
			}

			string engagementLock = PlayerEngagementService.RetainEngagement();

			return GameServerMediatorService
				.RemoveLandmark(landmarkId, buildingIndex)
				.Then(response =>
				{
					if (response.Result == ServerResponseStatusType.OK)
					{
						landmark.IsPlaced = false;
						_sortedLandmarks.Sort();

						// The building is found by the landmark it holds, not by buildingIndex;
						// Single throws if zero or several buildings hold this id.
						BuildingData buildingData = BoardModel.BoardData.Buildings.Single(building => building.LandmarkId == landmarkId);
						buildingData.LandmarkId = null;

						var signalContext = new LandmarkActionPerformedSignalContext
						{
							BuildingId = buildingIndex,
							ActionType = LandmarkActionType.Revert,
							LandmarkId = landmarkId
						};
						LandmarkActionPerformedSignal.Dispatch(signalContext);

						ResourcesModel.SetPlayerResources(response.CurrentResources);
						ResourcesModel.UpdateIncome(response.RoundIncome, response.MaxRoundIncome);
						PlayerDataChangedSignal.Dispatch();

						// Quests are replaced only when the server sends a new list.
						if (response.NewQuests != null)
						{
							QuestModel.SetBuildingUpgradeData(response.NewQuests, false);
						}

						SendLandmarkRemovedAnalytics(landmark, buildingIndex, removeTrigger);

						return Promise.Resolved();
					}

					string error = string.Format(REMOVE_ERROR, landmarkId);
					_logger.Log(error, LogLevelType.Error);
					return Promise.Rejected(new Exception(error));
				})
				.Finally(() => PlayerEngagementService.ReleaseEngagement(engagementLock));
		}

		public IPromise PlaceLandmark(int landmarkId, byte buildingIndex)
		{
			Landmark landmark = GetLandmarkData(landmarkId);
			if (landmark == null)
			{
				return Promise.Rejected(new Exception(string.Format(PLACE_ERROR, landmarkId)));
			}

			string engagementLock = PlayerEngagementService.RetainEngagement();

			return GameServerMediatorService
				.PlaceLandmark(landmarkId, buildingIndex)
				.Then(response =>
				{
					if (response.Result == ServerResponseStatusType.OK)
					{
						landmark.IsPlaced = true;
						// Stores the server's collection timing so the next collect time is known
						// right after placing.
						landmark.Data.NextCollectionUnixTimestamp = response.NextCollectionUnixTimestamp;
						landmark.Data.CollectionIntervalInSeconds = response.CollectionIntervalInSeconds;
						_sortedLandmarks.Sort();

						// Unlike removal, the building is addressed directly by buildingIndex as a
						// position in the Buildings list.
						BoardModel.BoardData.Buildings[buildingIndex].LandmarkId = landmarkId;

						var signalContext = new LandmarkActionPerformedSignalContext
						{
							BuildingId = buildingIndex,
							ActionType = LandmarkActionType.Build,
							LandmarkId = landmarkId
						};
						LandmarkActionPerformedSignal.Dispatch(signalContext);

						// No resource update here, unlike buy and remove; only income and quests
						// change from the place response.
						PlayerDataChangedSignal.Dispatch();

						ResourcesModel.UpdateIncome(response.RoundIncome, response.MaxRoundIncome);
						if (response.NewQuests != null)
						{
							QuestModel.SetBuildingUpgradeData(response.NewQuests, false);
						}

						SendLandmarkPlacedAnalytics(landmark, buildingIndex);

						return Promise.Resolved();
					}

					string error = string.Format(PLACE_ERROR, landmarkId);
					_logger.Log(error, LogLevelType.Error);
					return Promise.Rejected(new Exception(error));
				})
				.Finally(() => PlayerEngagementService.ReleaseEngagement(engagementLock));
		}

		/// <summary>
		/// No engagement lock and no lookup beforehand. The landmark is looked up only after an OK
		/// response, and null is passed as the mediator's second argument.
		/// </summary>
		public IPromise CollectLandmarkReward(int landmarkId)
		{
			return GameServerMediatorService
				.CollectLandmarkReward(landmarkId, null)
				.Then(response =>
				{
					if (response.Result == ServerResponseStatusType.OK)
					{
						ProcessLandmarkRewardResponse(response, landmarkId);

						return Promise.Resolved();
					}

					string error = string.Format(COLLECT_REWARD_ERROR, landmarkId);
					_logger.Log(error, LogLevelType.Error);
					return Promise.Rejected(new Exception(error));
				});
		}

		/// <summary>
		/// Ignores unknown ids. Every known landmark gets new collection timing, and a cop
		/// generation landmark also dispatches a landmark cop to the returned tile when the server
		/// gives one.
		/// </summary>
		private void ProcessLandmarkRewardResponse(ServerResponseCollectLandmarkReward response, int landmarkId)
		{
			Landmark landmark = GetLandmarkData(landmarkId);
			if (landmark == null)
			{
				return;
			}

			landmark.Data.NextCollectionUnixTimestamp = response.NextCollectionUnixTimestamp;
			landmark.Data.CollectionIntervalInSeconds = response.CollectionIntervalInSeconds;

			switch (landmark.Data.BonusType)
			{
				case LandmarkBonusType.CopGeneration:
					if (response.NewCopPosition != null)
					{
						var context = new DispatchPoliceToTileSignalContext
						{
							PathTileIndex = response.NewCopPosition.Value,
							CopType = CopType.LandmarkCop
						};
						DispatchPoliceToTileSignal.Dispatch(context);
					}
					break;
			}
		}

		#region Root logic

		/// <summary>
		/// Settings Initialize: rebuilds the catalog and applies owned ids. It must run before the
		/// cap Initialize for placed landmarks to be found.
		/// </summary>
		public void Initialize(IList<int> ownedLandmarkIds, LandmarkSettings settings)
		{
			// On null settings or landmarks it returns right after this, leaving an empty
			// dictionary while the old sorted list and RevertPrice stay as they were.
			_landmarksDictionary = new Dictionary<int, Landmark>();

			LandmarkSettings data = settings;
			if (data == null || data.Landmarks == null)
			{
				return;
			}

			foreach (LandmarkData landmarkData in data.Landmarks)
			{
				Landmark landmark = new Landmark(landmarkData);
				_landmarksDictionary.Add(landmark.Data.Id, landmark);
			}

			RevertPrice = settings.RevertPrice;

			SetLandmarks(ownedLandmarkIds);
		}

		/// <summary>
		/// Cap Initialize: stores the cap and next cap score, then marks landmarks that the own
		/// board shows as placed.
		/// </summary>
		public void Initialize(byte? cap, int? nextCapScore, BoardData ownBoardData)
		{
			// A missing cap becomes 0, so the cap-reached property reads false.
			LandmarksCap = cap ?? 0;
			NextLandmarksCapScore = nextCapScore;

			CheckForPlacedLandmarks(ownBoardData);
		}
		#endregion

		#region Analytics

		private void SendLandmarkBoughtAnalytics(Landmark landmark)
		{
			// Example: on sale at 30 gems with a regular price of 50 reports 30 and 50; not on
			// sale at 50 reports 50 and a null original price.
			int boughtForPrice = landmark.Data.IsOnSale? landmark.Data.SalePrice.PremiumCurrency : landmark.Data.Price.PremiumCurrency;
			int? originalPrice = landmark.Data.IsOnSale ? (int?)landmark.Data.Price.PremiumCurrency : null;
			var analyticsEvent = new BKAnalyticsEventLandmarkItemBuy(landmark.Data.AnalyticsName, landmark.Data.BonusType, landmark.Data.NumberOfTiles, boughtForPrice, originalPrice);
			AnalyticsManager.SendSessionEvent(analyticsEvent);
			AnalyticsManager.SessionStatistics.IncrementTotalLandmarksBought();

			if (NumberOfOwnedLandmarks == 1)
			{
				var firstLandmarkBuyEvent = new BKAnalyticsEventFirstLandmarkBought();
				AnalyticsManager.SendAnonymousEvent(firstLandmarkBuyEvent);
			}
		}

		private void SendLandmarkRemovedAnalytics(Landmark landmark, byte buildingId, BKAnalyticsLandmarkRemoveTriggerType removeTrigger)
		{
			// Resolves the path tile from the building id so the event can include its tile index.
			var pathTileView = BoardModel.GetPathTileByBuildingId(buildingId);
			var analyticsEvent = new BKAnalyticsEventLandmarkItemRemove
				(
					landmark.Data.AnalyticsName, 
					landmark.Data.BonusType, 
					removeTrigger, 
					landmark.Data.NumberOfTiles, 
					pathTileView.PathTileIndex, 
					buildingId, 
					RevertPrice.PremiumCurrency
				);
			AnalyticsManager.SendSessionEvent(analyticsEvent);
			AnalyticsManager.SessionStatistics.IncrementTotalLandmarksRemoved();
		}

		private void SendLandmarkPlacedAnalytics(Landmark landmark, byte buildingId)
		{
			var pathTileView = BoardModel.GetPathTileByBuildingId(buildingId);
			var analyticsEvent = new BKAnalyticsEventLandmarkItemUse(landmark.Data.AnalyticsName, landmark.Data.BonusType, landmark.Data.NumberOfTiles, pathTileView.PathTileIndex, buildingId);
			AnalyticsManager.SendSessionEvent(analyticsEvent);
			AnalyticsManager.SessionStatistics.IncrementTotalLandmarksUsed();
		}
		#endregion

		#region Signal Handling

		/// <summary>
		/// The cap changes only when the update carries a value, while the next cap score is always
		/// overwritten, including with null.
		/// </summary>
		private void OnLandmarkCapUpdate(LandmarksCapUpdateData capUpdate)
		{
			if (capUpdate.LandmarksCap != null)
			{
				if (capUpdate.LandmarksCap.Value != LandmarksCap)
				{
					LandmarksCap = capUpdate.LandmarksCap.Value;
				}
			}

			NextLandmarksCapScore = capUpdate.NextLandmarksCapScore;
		}
		#endregion

		#region Internals

		/// <summary>
		/// Ownership is applied before the list is rebuilt and sorted, so the order reflects owned
		/// flags.
		/// </summary>
		private void SetLandmarks(IList<int> ownedLandmarkIds)
		{
			CheckForOwnedLandmarks(ownedLandmarkIds);

			_sortedLandmarks = _landmarksDictionary.Values.ToList();
			_sortedLandmarks.Sort();
		}

		private void CheckForOwnedLandmarks(IList<int> ownedLandmarkIds)
		{
			// Null ids leave every landmark unowned.
			if (ownedLandmarkIds == null)
			{
				return;
			}

			foreach (int ownedLandmark in ownedLandmarkIds)
			{
				Landmark landmark;
				if (_landmarksDictionary.TryGetValue(ownedLandmark, out landmark))
				{
					landmark.IsOwned = true;
				}
			}
		}

		/// <summary>
		/// Only sets flags to true, never clears them, and skips ids missing from the catalog.
		/// </summary>
		private void CheckForPlacedLandmarks(BoardData ownBoardData)
		{
			foreach (BuildingData buildingData in ownBoardData.Buildings)
			{
				if (buildingData.LandmarkId != null)
				{
					Landmark landmark;
					if (_landmarksDictionary.TryGetValue(buildingData.LandmarkId.Value, out landmark))
					{
						landmark.IsPlaced = true;
					}
				}
			}
		}
		#endregion
	}
}
