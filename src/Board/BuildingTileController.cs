/*
 * Keeps the building tile views registered for the current board, keyed by building id, and turns
 * board, attack, quest, landmark and theme signals into calls on those views. Each handler looks
 * the tile up, reads that building's current data from BoardModel and passes it to the tile. A
 * signal about an id with no registered tile has no visible effect. The latest theme promise is
 * stored so that tiles registered after a theme change still receive it. Occupied-count updates
 * and the liberation event happen only when the board is the player's own.
 */
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Game.Signals;
using BoardKings.Landmarks.Signals;
using BoardKings.Layouts.Definitions;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Quests.Signals;
using BoardKings.Services;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.Types;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using RSG;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.Board
{
	public class BuildingTileController : IBuildingTileController
	{
		private const string LOGGER_PREFIX = "BuildingTileController";
		/// <summary>
		/// Delay in seconds between revealing two buildings that have a level; for example, 20 such
		/// buildings take at least 0.6 s to appear, while level-0 ones add no wait.
		/// </summary>
		private const float BUILDING_SHOW_INTERVAL = 0.03f;

		private IJellyLogger _logger;
		/// <summary>
		/// Stays null until the first theme signal; after that it always holds the most recent
		/// theme promise, which RegisterBuilding uses to theme late tiles.
		/// </summary>
		private IPromise<IBoardSkinData> _currentThemePromise;
		/// <summary>
		/// Keyed by IBuildingTile.Id; RegisterBuilding refuses duplicates, so each id maps to
		/// exactly one tile.
		/// </summary>
		private Dictionary<int, IBuildingTile> _buildingDictionary = new Dictionary<int, IBuildingTile>();
		/// <summary>
		/// A single wait object is shared by every reveal step, so no new one is created per
		/// building.
		/// </summary>
		private WaitForSeconds _buildingShowWait = new WaitForSeconds(BUILDING_SHOW_INTERVAL);

		[Inject] public IBKLoggingService LoggingService { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }
		[Inject] public IBKEventService BKEventService { get; private set; }

		[Inject] public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }
		[Inject] public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }
		[Inject] public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }
		[Inject] public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; set; }
		[Inject] public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }
		[Inject] public BuildingTakenBackSignal BuildingTakenBackSignal { get; set; }
		[Inject] public BuildingDamagedSignal BuildingDamagedSignal { get; set; }
		[Inject] public BuildingBonusClaimedSignal BuildingBonusClaimedSignal { get; set; }
		[Inject] public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }
		[Inject] public ShowBunnysPointingToQuestSignal ShowBunnysPointingToQuestSignal { get; set; }
		[Inject] public QuickRecoveryActivatedSignal QuickRecoverSignal { get; private set; }
		[Inject] public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }
		[Inject] public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }
		[Inject] public BuildingFixedSignal BuildingFixedSignal { get; private set; }
		[Inject] public QuickExpansionAvailableSignal QuickExpansionAvailableSignal { get; set; }
		
		[PostConstruct]
		public void PostConstruct()
		{
			_logger = LoggingService.GetLogger(LOGGER_PREFIX);

			BoardCreationFinishedSignal.AddListener(InitializeBuildings);
			BuildingDataChangedSignal.AddListener(OnBuildingDataChanged);
			BuildingFixedSignal.AddListener (OnBuildingFixed);
			BuildingTakenOverDuringAttackSignal.AddListener(OnBuildingTakeOver);
			PiggyBankAttackedSignal.AddListener(OnPiggyAttacked);
			BuildingTakenBackSignal.AddListener(OnBuildingLiberated);
			BuildingDamagedSignal.AddListener(OnBuildingDamaged);
			BuildingBonusClaimedSignal.AddListener(OnBonusClaimed);
			BuildingDestroyedSignal.AddListener(OnBuildingDestroyed);
			ShowBunnysPointingToQuestSignal.AddListener(OnBunniesWantToPointToBuilding);
			QuickRecoverSignal.AddListener(OnQuickRecover);
			QuickExpansionAvailableSignal.AddListener(SetQuickExpansionCrane);
			LandmarkActionPerformedSignal.AddListener(OnLandmarkActionPerformed);
			QuestDataChangedSignal.AddListener(OnQuestDataChanged);
			ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);
		}

		public void RegisterBuilding(IBuildingTile building)
		{
			// On a duplicate id the error is logged and the first tile stays registered; the new
			// tile is neither stored nor themed.
			if(_buildingDictionary.ContainsKey(building.Id))
			{
				_logger.Log($"Building Id {building.Id} is already registered in the Building Tile Controller", LogLevelType.Error);
				return;
			}

			_buildingDictionary.Add(building.Id, building);
			
			// In a board session it could happen that the theming is applied before the buildings are registered, so we should catch up
			if(_currentThemePromise != null)
			{
				// If the theme promise has already resolved, the theme is applied at once;
				// otherwise it is applied when the promise resolves.
				_currentThemePromise.Then(skinData => ApplyThemeOnBuilding(skinData, building));
			}
		}

		/// <summary>
		/// The byte id widens to the int key; an unknown id returns an already resolved promise, so
		/// callers can always chain on the result.
		/// </summary>
		public IPromise RemoveBuildingInTransition(byte buildingId)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue(buildingId, out building))
			{
				return building.TransformToIcon();
			}

			return Promise.Resolved();
		}
		
		/// <summary>
		/// Each tile is disposed before the map is cleared; _currentThemePromise is kept, so tiles
		/// registered after a reset still get the last theme.
		/// </summary>
		public void Reset()
		{
			foreach(var building in _buildingDictionary.Values)
			{
				building.Dispose();
			}

			_buildingDictionary.Clear();
		}

		public void HideAllTiles()
		{
			foreach(var kvp in _buildingDictionary)
			{
				kvp.Value.SetVisiblity(false);
			}
		}

		public IPromise ShowAllTiles()
		{
			var showPromise = new Promise();
			// The coroutine runs on a shared helper GameObject, and the returned promise resolves
			// only after the last tile has been made visible.
			JellyMonoHelper.HelperGameObject.StartCoroutine(ShowBuildingsRoutine(showPromise));
			return showPromise;
		}

		private IEnumerator ShowBuildingsRoutine(Promise showPromise)
		{
			// The loop works on a copy, so PopRandom drains the list and leaves the dictionary
			// untouched; tiles registered while the routine runs are not part of this pass.
			var buildingList = _buildingDictionary.Values.ToList();
			while (!buildingList.IsNullOrEmpty())
			{
				IBuildingTile building = buildingList.PopRandom();

				// This expects the model to hold tile data for every registered id, because the
				// level check below dereferences it.
				var buildingTileData = BoardModel.GetBuildingTileByBuildingId(building.Id);
				building.SetVisiblity(true, true);

				//only wait for buildings that have a level
				if (buildingTileData.BuildingData.Level > 0) 
				{
					yield return _buildingShowWait;
				}
			}
			
			// With no registered tiles the loop never runs, and Unity runs a coroutine up to its
			// first yield inside StartCoroutine, so the promise is already resolved when
			// ShowAllTiles returns.
			showPromise.Resolve();
		}

		private void OnBuildingDataChanged(int buildingId)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue (buildingId, out building))
			{				
				BuildingTileData buildingTile = BoardModel.GetBuildingTileByBuildingId(buildingId);
				building.SetupBuilding(buildingTile.BuildingData);

				// Dependency construction is set up again after SetupBuilding, the same as in
				// InitializeBuildings.
				CheckDependencyHandling (buildingTile, building);
			}
		}

		private void OnBuildingTakeOver(int buildingId, bool interactive)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue (buildingId, out building))
			{			
				var buildingData = BoardModel.GetBuildingById(buildingId);
				building.TakeOver(buildingData, interactive);
			}

			// Only count for own board
			if (!BoardModel.IsOwnBoard) 
			{
				return;
			}

			BoardModel.UpdateOccupiedCount(BoardModel.BoardData);
		}

		private void OnBuildingLiberated(int buildingId, BasePlayer occupier)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue (buildingId, out building))
			{
				var buildingData = BoardModel.GetBuildingById(buildingId);
				building.LiberateBuilding(buildingData, occupier);
			}

			// Only count for own board
			if (!BoardModel.IsOwnBoard) 
			{
				return;
			}
			// The liberation event is published only for the own board, and before the occupied
			// count is recomputed.
			BKEventService.PublishEvent (BKEventType.BuildingLiberated);

			BoardModel.UpdateOccupiedCount(BoardModel.BoardData);
		}

		private void OnBuildingDamaged(int buildingId)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue (buildingId, out building))
			{
				var buildingData = BoardModel.GetBuildingById(buildingId);
				// A piggy bank is fully set up from the current data before the damage is shown;
				// other building types go straight to DamageBuilding.
				if (buildingData.Type == BuildingType.PiggyBank) 
				{
					building.SetupBuilding (buildingData);
				}

				building.DamageBuilding(BoardModel.GetBuildingById(buildingId), true);
				BKEventService.PublishEvent (BKEventType.BuildingDamaged);
			}
		}

		private void OnBuildingFixed(int buildingId)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue (buildingId, out building))
			{		
				var buildingData = BoardModel.GetBuildingById(buildingId);
				// As in OnBuildingDamaged, a piggy bank is set up again before FixBuilding runs.
				if (buildingData.Type == BuildingType.PiggyBank) 
				{
					building.SetupBuilding (buildingData);
				}

				building.FixBuilding(buildingData);
			}
		}

		private void OnBonusClaimed(int buildingId)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue (buildingId, out building))
			{
				building.ClaimBonus();
			}
		}

		private void OnBuildingDestroyed(int buildingId, bool interactive)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue (buildingId, out building))
			{
				building.DestroyBuilding(BoardModel.GetBuildingById(buildingId), interactive);
			}
		}

		private void OnBunniesWantToPointToBuilding(ShowBunnysPointingToQuestSignalData pointingBunniesData)
		{
			var buildingIndex = pointingBunniesData.BuildingIndex;
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue(buildingIndex, out building))
			{
				// The signal's BuildingIndex is used both as the tile key and as the model's
				// building id.
				bool isDependency = BuildingUtils.IsDependency(BoardModel.GetBuildingById(buildingIndex).Type);
				building.PointBunnies(pointingBunniesData, isDependency);
			}
		}

		private void OnQuickRecover(BuildingUpgradeData questData)
		{
			var buildingIndex = questData.BuildingIndexToUpgrade;
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue(buildingIndex, out building))
			{
				building.RecoverBuilding(BoardModel.GetBuildingById(buildingIndex));
			}
		}

		private void OnPiggyAttacked(int buildingId, bool interactive)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue(buildingId, out building))
			{
				// The event is published only when a tile is registered for the id, and before the
				// attack is played on it.
				BKEventService.PublishEvent (BKEventType.PiggyBroken);
				building.AttackPiggy(BoardModel.GetBuildingById(buildingId), interactive);
			}
		}

		private void InitializeBuildings()
		{
			var allBuildings = BoardModel.BuildingTiles;
			// Every tile in the model is set up from its BuildingData; model entries without a
			// registered view are skipped.
			for (int i = 0; i < allBuildings.Count; i++)
			{
				IBuildingTile building;
				if(_buildingDictionary.TryGetValue(allBuildings[i].BuildingIndex, out building))
				{
					BuildingData buildingData = allBuildings[i].BuildingData;
					building.SetupBuilding(buildingData);

					CheckDependencyHandling (allBuildings [i], building);
				}
			}
		}

		void CheckDependencyHandling (BuildingTileData buildingTileData, IBuildingTile building)
		{
			bool isDependency = BuildingUtils.IsDependency (buildingTileData.BuildingData.Type);
			// Both checks must pass: a dependency type whose definition is not a
			// DefinitionDependency gets no construction setup.
			if(isDependency && buildingTileData.BuildingDefinition is DefinitionDependency)
			{
				building.SetupDependencyConstruction(buildingTileData.BuildingDefinition as DefinitionDependency);
			}
		}

		private void SetQuickExpansionCrane(BuildingQuickExpansionData quickExpansionData)
		{
			// When either value is null the method returns without touching any tile, and
			// quickExpansionData.Callback is not passed on.
			if(BoardModel.BuildingTiles == null || quickExpansionData == null)
			{
				return;
			}

			IBuildingTile building;
			if(_buildingDictionary.TryGetValue(quickExpansionData.BuildingIndex, out building))
			{
				building.UpgradeBuilding(BoardModel.GetBuildingById(quickExpansionData.BuildingIndex),
				                         true, quickExpansionData.Callback);
			}
		}

		private void OnQuestDataChanged()
		{
			var allBuildings = BoardModel.BuildingTiles;
			for(int i = 0; i < allBuildings.Count; i++)
			{
				IBuildingTile building;
				// Only empty-ground tiles get sale-quest setup, and the list position i is used as
				// the dictionary key.
				if(BuildingUtils.IsEmptyGround(allBuildings [i].BuildingData) 
					&& _buildingDictionary.TryGetValue(i, out building))
				{
					building.SetupSaleQuest(allBuildings[i].BuildingData);
				}
			}
		}

		private void OnBoardSkinChanged(IPromise<IBoardSkinData> skinDataPromise)
		{
			// Storing the promise lets RegisterBuilding chain later tiles onto this theme; tiles
			// already registered are themed through ApplyThemeOnBuildings once it resolves.
			skinDataPromise.Then(ApplyThemeOnBuildings);
			_currentThemePromise = skinDataPromise;
		}

		private void ApplyThemeOnBuildings(IBoardSkinData skinData)
		{
			foreach(var building in _buildingDictionary.Values)
			{
				ApplyThemeOnBuilding(skinData, building);
			}
		}

		private void ApplyThemeOnBuilding(IBoardSkinData skinData, IBuildingTile building)
		{
			// Damage state is read from the model at the moment the theme is applied, not from the
			// tile.
			var buildingData = BoardModel.GetBuildingById(building.Id);

			//handle special case when the building is in a damaged state
			if (buildingData.IsDamaged) {
				ApplyThemeOnDamagedBuilding (skinData, building, buildingData);
				return;
			} 
				
			building.ApplyTheme(skinData);
		}

		/// <summary>
		/// Runs only for damaged buildings and leaves the tile damaged, as it found it;
		/// DamageBuilding is called with false here, whereas OnBuildingDamaged passes true.
		/// </summary>
		private void ApplyThemeOnDamagedBuilding(IBoardSkinData skinData, IBuildingTile building, BuildingData buildingData)
		{			
			//set building temporary to fixed state, to make use of the themable resources (the damaged state causes the normal resources to be loaded)
			building.FixBuilding(buildingData);

			//apply theme
			building.ApplyTheme(skinData);

			//put building back into damaged state
			building.DamageBuilding(buildingData, false);
		}

		private void OnLandmarkActionPerformed(LandmarkActionPerformedSignalContext signalContext)
		{
			IBuildingTile building;
			if(_buildingDictionary.TryGetValue(signalContext.BuildingId, out building))
			{
				// A landmark action sets the tile up again from current data; unlike
				// OnBuildingDataChanged, dependency construction is not rechecked here.
				building.SetupBuilding(BoardModel.GetBuildingById(signalContext.BuildingId));
			}
		}
	}
}
