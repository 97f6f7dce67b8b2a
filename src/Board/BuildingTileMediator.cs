/*
 * Drives one building tile on the board: it takes incoming building data, decides whether the
 * change is an upgrade or a full swap, loads the matching model or a crane through promises, and
 * hands models, rubble, signs and animations to BuildingTileView. Each change ends by caching the
 * data, so the next SetupBuilding compares against it. Model loads run in a coroutine keyed by a
 * random token, so only the newest request on the tile resolves, and older ones clean up their
 * model and reject. Borrowed pieces are held in fields and returned to the resource provider when
 * replaced or on Dispose.
 */
using System;
using System.Collections;
using System.Linq;
using BoardKings.Audio.SFX;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Building.Damage;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Landmarks.Signals;
using BoardKings.Layouts.Definitions;
using BoardKings.Logs;
using BoardKings.Mingleboard.Data;
using BoardKings.Occupy;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using BoardKings.Utils.RSGPromiseExtensions;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Utils.Tokens;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BoardKings.Board
{
    public class BuildingTileMediator : BaseMediator<BuildingTileView>, IBuildingTile
    {
        // -- Constants
        private const string LOGGER_PREFIX = "BuildingTile";
        private const string OCCUPY_NULL_NAME = "occupy_top";
        
        // -- Fields
        private PoolableRubbleModel _currentRubbleModel;
        private ForSaleSignController _currentForSaleSign;
        
        /// <summary>
        /// Last data applied to the tile; SetupBuilding and IsUpgrade compare incoming data against
        /// it, and it stays null until the first CacheBuildingData.
        /// </summary>
        private BuildingData _currentBuildingData;
        /// <summary>
        /// Model currently shown, or null for an empty tile; its BuildingOffsetData feeds the
        /// heights used for animations, smoke, the occupy marker and the piggy hammer.
        /// </summary>
        private ILoadedBuilding _currentLoadedBuilding;
        
        /// <summary>
        /// Token of the newest LoadBuildingAsyncCoroutine; a coroutine whose own token no longer
        /// matches treats its load as superseded.
        /// </summary>
        private string _currentBuildingLoadToken;

        private IJellyLogger _logger;
        
        /// <summary>
        /// Set from the model offset in PostBuildingSwitch and passed to the view on each
        /// DamageBuilding; it is the zero vector until a switch has loaded a model with offset
        /// data.
        /// </summary>
        private Vector3 _damagedSmokeOffset;
        
        /// <summary>
        /// Kept so it can be reapplied after an upgrade replaces the model.
        /// </summary>
        private DefinitionDependency _dependencyDefinition;
        
        
        // -- Properties
        [Inject] public IBuildingTileController BuildingTileController { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IQuestModel QuestModel { get; private set; }
        [Inject] public IBuildingResourceProvider BuildingResourceProvider { get; private set; }
        [Inject] public ICraneLoader CraneLoader { get; private set; }
        [Inject] public IBKLoggingService BKLoggingService { get; private set; }
        [Inject] public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject] public IGameCameraService GameCameraService { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public IBuildingTileBuildingOffsetDictionary BuildingTileBuildingOffsetDictionary { get; private set; }
        [Inject] public IPlayerEngagementService PlayerEngagementService { get; private set; }
        [Inject] public IDamageService DamageService { get; private set; }
        [Inject] public IOccupyService OccupyService { get; private set; }
        [Inject] public IBKEventService BKEventService { get; private set; }
        [Inject] public LandmarkLandedSignal LandmarkLandedSignal { get; private  set; }
        [Inject] public UpgradeAnimationStartedSignal UpgradeAnimationStartedSignal { get; private set; }
        [Inject] public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        
        // -- Public
        [PostConstruct]
        public void PostConstruct()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
            
            // The view gets its services and the damage type from DamageService here, once per
            // mediator.
            MediatedView.Initialize(ProfilePictureProvider, GameCameraService, SFXManager, OccupyService, DamageService.DamageType, BKEventService);
        }

        public override void OnRegister()
        {
            // Registration with the controller waits until the view reports its building is
            // initialized, rather than happening at register time.
            MediatedView.BuildingInitializedSignal.AddListener(Initialize);
        }

        public override void OnRemove()
        {
           base.OnRemove();
           
           MediatedView.BuildingInitializedSignal.RemoveListener(Initialize);
        }

        /// <summary>
        /// Makes the tile reachable through BuildingTileController and starts listening for world
        /// clicks, which OnWorldObjectClick filters down to this tile.
        /// </summary>
        public void Initialize()
        {
            BuildingTileController.RegisterBuilding(this);
            
            AddListener<BackPanelWorldObjectClickedSignal, RaycastHit>(OnWorldObjectClick);
        }
        
        public int Id => MediatedView.Id;

        public void SetupBuilding(BuildingData buildingData)
        {
            // Equivalent data is ignored, so repeated updates don't reload the model.
            if (buildingData.IsEquivalent(_currentBuildingData))
            {
                return;
            }

            // An upgrade keeps the old model until the new one arrives and animates between them;
            // anything else pools the model and sign first and loads from scratch.
            if (IsUpgrade(buildingData))
            {
                UpgradeBuilding(buildingData);
            }
            else
            {
                // Rebuilding only counts on the player's own board; it makes GetBuildingPromise
                // supply a crane at the highest level instead of the real model.
                bool isRebuilding = BoardModel.IsOwnBoard && QuestModel.IsRebuilding(Id);
                HardSwitchBuilding(buildingData, isRebuilding);
            }
        }
        public void SetupDependencyConstruction(DefinitionDependency definition)
        {
            _dependencyDefinition = definition;
            MediatedView.SetupDependencyConstruction(definition);
        }

        public void ApplyTheme(IBoardSkinData skinData)
        {
            MediatedView.ChangeBoardSkin(skinData);
        }

        public void TakeOver(BuildingData buildingData, bool interactive)
        {
            //Playing the sequence first because the occupied should first be shown and the building will be destroyed afterwards
            MediatedView.ShowOccupySequence(interactive, buildingData.OccupiedBy);
            CacheBuildingData(buildingData);
        }

        public void AttackPiggy(BuildingData buildingData, bool interactive)
        {
            // Rubble is put in before the sequence starts, and the hammer height comes from the
            // model that is still loaded.
            MakeSureRubbleExist(buildingData);
            MediatedView.ShowPiggyBankSequence(interactive);
            
            BuildingOffsetData offset = GetCurrentBuildingOffset();
            MediatedView.SetPiggyHammerHeight(offset);
            
            CacheBuildingData(buildingData);
            
            // The nav button is hidden for the piggy bank attack.
            SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext()
            {
                ShowNavButton = false
            });
        }

        public void LiberateBuilding(BuildingData buildingData, BasePlayer occupier)
        {
            MediatedView.TakeBackBuilding(occupier);
            CacheBuildingData(buildingData);
        }

        public void DamageBuilding(BuildingData buildingData, bool animate)
        {
            // Damage is only applied when the view exposes a damageable; the smoke offset and the
            // cache are updated either way.
            if (MediatedView.Damageable != null)
                DamageService.ApplyDamage(MediatedView.Damageable, animate);
            
            MediatedView.DamageSmokeOffset = _damagedSmokeOffset;
            
            CacheBuildingData(buildingData);
        }

        public void FixBuilding(BuildingData buildingData)
        {
            // Without a damageable nothing is fixed and the data is not cached.
            if (MediatedView.Damageable == null)
                return;
                
            MediatedView.Damageable.Fix();
            CacheBuildingData(buildingData);
        }
        
        public void DestroyBuilding(BuildingData buildingData, bool interactive)
        {
            // Rubble is put in before the destroy sequence plays.
            MakeSureRubbleExist(buildingData);
            MediatedView.ShowDestroySequence(interactive);
            CacheBuildingData(buildingData);
        }

        public void ClaimBonus()
        {
            MediatedView.ClaimHoverPrice();
        }

        public void SetupSaleQuest(BuildingData buildingData)
        {
            UpdateForSaleNoticeVisibility(buildingData);
        }

        public void PointBunnies(ShowBunnysPointingToQuestSignalData pointingBunniesData, bool isDependency)
        {
            MediatedView.ShowBunnys(pointingBunniesData, isDependency);
        }

        public void RecoverBuilding(BuildingData buildingData)
        {
            // Recovery always takes the crane path, so its animation type ends up as Upgrade.
            UpgradeBuilding(buildingData, true);
        }

        public IPromise TransformToIcon()
        {
            // The fly starts only once the view's icon transform has finished; the returned
            // promise settles with the indication.
            return MediatedView.TransformToIcon().Then(() => 
            { 
                //only making the resource icon fly to the inventory btn, don't give it the actual resource
                return FlyToInventoryButton(); 
            });
        }

        private IPromise FlyToInventoryButton()
        {
            // One landmark unit starts at the landmark icon's world position; ShowIndication is
            // false, so only the flying icon is shown.
            ResourceIndicationContext resourceIndicationContext = new ResourceIndicationContext()
            {
                WorldPosition = MediatedView.LandmarkIconPosition,
                ResourceType = ResourceType.Landmark,
                ResourceAmount = 1,
                ShowIndication = false
            };

            return ResourcesIndicationService.IndicateResources(resourceIndicationContext);
        }
        
        
        // -- Private
        private bool IsUpgrade(BuildingData buildingData)
        {
            // With nothing cached yet, every setup is treated as a hard switch.
            if (_currentBuildingData == null)
            {
                return false;
            }

            // Example: cached level 2 and incoming level 3 give true; cached 3 and incoming 2 with
            // the same landmark state give false and fall to a hard switch. Gaining or losing a
            // landmark id counts as an upgrade whatever the levels.
            if (_currentBuildingData.Level < buildingData.Level ||
                _currentBuildingData.LandmarkId.HasValue != buildingData.LandmarkId.HasValue)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Loads the new model or a crane, then swaps it in and plays an animation chosen from the
        /// cached and incoming data. _currentBuildingData must be set before calling, since its
        /// fields are read directly.
        /// </summary>
        public void UpgradeBuilding(BuildingData buildingData, bool isCrane = false, Action callback = null)
        {
            BuildingOffsetData currentBuildingOffsetData = GetCurrentBuildingOffset();
            bool isDependencyBuilding = BuildingUtils.IsDependency(buildingData.Type);
            
            // Not standard means a cached level of 0 or less with no landmark on a non-dependency
            // type, i.e. building up from empty ground.
            bool isStandardUpgrade = _currentBuildingData.Level > 0 || isDependencyBuilding || _currentBuildingData.LandmarkId != null;
            bool isStandardToLandmarkUpgrade = _currentBuildingData.LandmarkId == null &&   buildingData.LandmarkId != null;
            bool isLandmarkUpgrade = _currentBuildingData.LandmarkId != null && buildingData.LandmarkId != null;
            // Example: cached level 0 with a landmark and incoming data without one gives
            // LandmarkRevertToEmpty.
            bool isLandmarkOverride = _currentBuildingData.Level == 0 && _currentBuildingData.LandmarkId != null 
                                      && buildingData.LandmarkId == null;
            UpgradeAnimationType upgradeAnimationType;
            float currentBuildingOffset;
            //setup upgrade animation type and the current building offset
            if (!isStandardUpgrade)
            {
                if (buildingData.LandmarkId != null)
                {
                    upgradeAnimationType = UpgradeAnimationType.LandmarkCreation;
                    // The view's landing event is relayed once, tagged with this tile's Id.
                    MediatedView.LandmarkLandedSignal.AddOnce(() => LandmarkLandedSignal.Dispatch(Id));
                }
                else
                {
                    upgradeAnimationType = UpgradeAnimationType.Creation;
                }

                // From empty ground the starting height is taken from the for-sale sign's quest
                // offset rather than from a model.
                currentBuildingOffset = BuildingResourceProvider.GetForSaleSignOffset().LocalQuestOffset.y;
            }
            else
            {
                if (isLandmarkOverride)
                {
                    upgradeAnimationType = UpgradeAnimationType.LandmarkRevertToEmpty;
                }
                else if (isStandardToLandmarkUpgrade)
                {
                    upgradeAnimationType = UpgradeAnimationType.UpgradeToLandmark;
                    MediatedView.LandmarkLandedSignal.AddOnce(() => LandmarkLandedSignal.Dispatch(Id));
                }
                else if (isLandmarkUpgrade)
                {
                    // A destroyed landmark gets the plain Upgrade animation; an intact one gets
                    // LandmarkUpdate.
                    upgradeAnimationType = (_currentBuildingData.IsDestroyed()) ? UpgradeAnimationType.Upgrade : UpgradeAnimationType.LandmarkUpdate;
                }
                else
                {
                    upgradeAnimationType = isDependencyBuilding ? UpgradeAnimationType.DependencyUpgrade : UpgradeAnimationType.Upgrade;
                    upgradeAnimationType = buildingData.LandmarkId != null ? UpgradeAnimationType.UpgradeToLandmark : upgradeAnimationType;
                }

                // With no model or no offset data the starting height is 0.
                currentBuildingOffset = currentBuildingOffsetData == null ? 0 : currentBuildingOffsetData.LocalQuestOffset.y;
            }

            // A crane load always plays the plain Upgrade animation, whatever was chosen above.
            upgradeAnimationType = (isCrane) ? UpgradeAnimationType.Upgrade : upgradeAnimationType;
            
            IPromise<ILoadedBuilding> promise = (isCrane) ? GetCranePromise(buildingData.HighestLevel) : LoadBuildingAsync(buildingData);
            promise
                .Then(loadedBuilding =>
                {                            
                    // The old model is pooled only after the new one arrives, so it stays on the
                    // tile during the load.
                    PoolBuildingModel(true);
                    SetCurrentLoadedBuilding(loadedBuilding, true);
                    
                    UpdateForSaleNoticeVisibility(buildingData);
                    // The sign check runs after the new model is set, so it sees the new model and
                    // level.
                    ApplyBuildingModel(buildingData); 
                   
                    if(_dependencyDefinition != null)
                        MediatedView.SetupDependencyConstruction(_dependencyDefinition);

                    BuildingOffsetData nextBuildingOffsetData = GetCurrentBuildingOffset();
                    // Animates from the height captured before the load to the new model's height,
                    // or 0 when it has no offset data.
                    MediatedView.PlayUpgradeAnimation(upgradeAnimationType, currentBuildingOffset,
                        nextBuildingOffsetData == null ? 0 : nextBuildingOffsetData.LocalQuestOffset.y);
                    UpgradeAnimationStartedSignal.Dispatch(upgradeAnimationType, (byte)Id);
                    callback.SafeInvoke();
                })
                .Catch(e =>
                {
                    // The callback is invoked on failure too, such as a load superseded by a
                    // newer one.
                    if (callback != null)
                        callback.SafeInvoke();
                });

            // Cached once the upgrade starts, so the next SetupBuilding compares against the
            // upgraded state.
            CacheBuildingData(buildingData);
        }
        
        /// <summary>
        /// The old model and the sign are returned before the new load starts.
        /// </summary>
        private void HardSwitchBuilding(BuildingData buildingData, bool isRebuilding = false)
        {
            PoolBuildingModel();
            PoolForSaleSign();
            LoadAndApplyCurrentBuildingModel(buildingData, isRebuilding);
        }

        private void LoadAndApplyCurrentBuildingModel(BuildingData buildingData, bool isRebuilding = false)
        {
            // When no promise comes back, the tile is applied with no model and PostBuildingSwitch
            // is skipped.
            IPromise<ILoadedBuilding> buildingPromise = GetBuildingPromise(buildingData, isRebuilding, Id);

            if (buildingPromise == null)
            {
                SetCurrentLoadedBuilding(null);
                ApplyBuildingModel(buildingData);
                return;
            }
            
            // No Catch is attached here, so a superseded or rejected load leaves this switch
            // without applying anything.
            buildingPromise.Then(loadedBuilding =>
            {
                SetCurrentLoadedBuilding(loadedBuilding);
                ApplyBuildingModel(buildingData);
                PostBuildingSwitch(buildingData, isRebuilding);
            });
        }

        private void ApplyBuildingModel(BuildingData buildingData)
        {
            // Null is passed to the view when no model is loaded.
            GameObject loadedBuildingGameObject = _currentLoadedBuilding == null ? null : _currentLoadedBuilding.GameObject;
            MediatedView.ApplyBuilding(loadedBuildingGameObject, buildingData);
            
            // Every apply announces BoardGraphicChangedSignal.
            this.GetSignal<BoardGraphicChangedSignal>().Dispatch();
        }

        private void PostBuildingSwitch(BuildingData buildingData, bool isRebuilding = false)
        {
            // Any hover price from earlier data is removed; it may be added again below for a
            // remote board.
            PoolHoverPrice();
            
            BuildingOffsetData offsetData = GetCurrentBuildingOffset();
            if (offsetData != null)
                _damagedSmokeOffset = offsetData.LocalQuestOffset;

            // Damage state is only synced for built tiles; level 0 is handled by the rubble check
            // below.
            if (buildingData.Level > 0)
            {
                if (buildingData.IsDamaged)
                    DamageBuilding(buildingData, false);
                else
                    FixBuilding(buildingData);
            }
            
            // Example: damaged at level 0 and not rebuilding shows rubble; the same tile while
            // rebuilding has its rubble pooled and keeps the crane.
            bool emptyBuilding = buildingData.IsDamaged && buildingData.Level == 0 && !isRebuilding;
            bool piggyBank = buildingData.IsDamaged && buildingData.Type == BuildingType.PiggyBank;
            
            if (emptyBuilding || piggyBank)
                ShowDestroyedBuilding(buildingData);
            else
                PoolRubbleModel();
            
            // On another player's board, the price comes from the mingle tile linked to this
            // building index.
            if (!BoardModel.IsOwnBoard)
            {
                RemotePathTileData remoteTile = BoardModel.CurrenMingleTileTypeDistribution.FirstOrDefault(tile => tile.LinkedBuildingIndex == Id);

                if (ShouldDisplayMinglePrice(remoteTile))
                {
                    // Bonus resources replace the base ones only when the owner has the bonus
                    // reward and the tile carries bonus resources.
                    BKResource price = BoardModel.BoardOwner.IsBonusReward && remoteTile.BonusResources != null ? remoteTile.BonusResources.Value : remoteTile.BaseResources;
                    MediatedView.ShowHoverPrice(price, BoardModel.BoardOwner.IsBonusReward);
                }
            }
            
            // The repair sound plays when the cached data still marks a damaged piggy bank and the
            // incoming data does not.
            if (buildingData.Type == BuildingType.PiggyBank && _currentBuildingData != null && _currentBuildingData.IsDamaged && !buildingData.IsDamaged)
            {
                SFXManager.Play("RepairBuilding2");
            }
            
            UpdateForSaleNoticeVisibility(buildingData);
            // Caching comes last, after all checks above that read the cached data.
            CacheBuildingData(buildingData);
        }

        private bool ShouldDisplayMinglePrice(RemotePathTileData remoteTile)
        {
            // Reads the board model's entry for this tile, not the data being applied.
            BuildingTileData tileData = BoardModel.BuildingTiles[Id];
            BuildingData buildingData = tileData.BuildingData; 
            
            // Destroyed means damaged at level 0, and such tiles never show a price; example: a
            // Damage, Destroy or Occupy remote tile over an intact level-2 building shows one.
            bool isDestroyed = buildingData.IsDamaged && buildingData.Level == 0;
            bool isDamaged = remoteTile != null && (remoteTile.Type == MingleTileType.Damage || remoteTile.Type == MingleTileType.Destroy || remoteTile.Type == MingleTileType.Occupy);
            
            return !isDestroyed && isDamaged;
        }

        private void ShowDestroyedBuilding(BuildingData buildingData)
        {
            MakeSureRubbleExist(buildingData);
            // The model is pooled so only the rubble remains.
            PoolBuildingModel();
            MediatedView.ShowDestroyedBuilding();
        }

        private void MakeSureRubbleExist(BuildingData buildingData)
        {
            // An existing rubble model is kept as is, even if the data has changed since it was
            // fetched.
            if (_currentRubbleModel == null)
            {
                _currentRubbleModel = BuildingResourceProvider.GetRubble(buildingData);
                MediatedView.ApplyRubble(_currentRubbleModel);
            }
        }

        private BuildingOffsetData GetCurrentBuildingOffset()
        {
            if (_currentLoadedBuilding == null)
                return null;
            
            return _currentLoadedBuilding.BuildingOffsetData;
        }

        private IPromise<ILoadedBuilding> GetCranePromise(int level)
        {
            // Resolved at once, so Then handlers attached by callers run without waiting for a
            // frame.
            Promise<ILoadedBuilding> promise = new Promise<ILoadedBuilding>();

            ILoadedBuilding loadedCrane = CraneLoader.GetCrane(level);
            promise.Resolve(loadedCrane);
            
            return promise;
        }

        private IPromise<ILoadedBuilding> GetBuildingPromise(BuildingData buildingData, bool isRebuilding, int buildingIndex)
        {
            BuildingUpgradeData buildingUpgradeData;
            // A quick-expansion entry takes priority over both rebuilding and a normal load, and
            // its QuickRecoveryTargetLevel sets the crane level.
            bool hasQuickExpansion = QuestModel.TryGetQuickExpansionBuilding(buildingIndex, out buildingUpgradeData);

            if (hasQuickExpansion)
            {
                //this is a quick recovery building, so provide a crane
                return GetCranePromise(buildingUpgradeData.QuickRecoveryTargetLevel);
            }
            
            IPromise<ILoadedBuilding> buildingPromise = (isRebuilding)
                ? GetCranePromise(buildingData.HighestLevel)
                : LoadBuildingAsync(buildingData);
            
            return buildingPromise;
        }

        private Promise<ILoadedBuilding> LoadBuildingAsync(BuildingData buildingData)
        {
            var promise = new Promise<ILoadedBuilding>();
            // Unity runs the coroutine up to its first yield right away, so the promise may
            // already be settled when returned.
            StartCoroutine(LoadBuildingAsyncCoroutine(buildingData, promise));

            return promise;
        }
        
        private IEnumerator LoadBuildingAsyncCoroutine(BuildingData buildingData, Promise<ILoadedBuilding> promiseToResolve)
        {
            //Generate unique load tokens to track which BuildingData is being loaded on this Building Tile
            //This fixes the issue of multiple building loads being triggered in place of a shorter-lived single building load
            string originalBuildingLoadToken = TokenUtils.GenerateRandomToken();
            // Overwriting the field marks any earlier coroutine still waiting on this tile as
            // superseded.
            _currentBuildingLoadToken = originalBuildingLoadToken;
            
            //Loading the actual model
            ILoadedBuilding loadedBuilding = null;
            IPromise<ILoadedBuilding> getBuildingPromise = BuildingResourceProvider.GetBuilding(buildingData);

            // Without a provider promise the load resolves with null, leaving the tile without a
            // model.
            if (getBuildingPromise == null)
            {
                promiseToResolve.Resolve(null);
                yield break;
            }
            
            bool didComplete = false;
            getBuildingPromise
                .Then(internalLoadedBuilding =>
                {
                    didComplete = true;
                    loadedBuilding = internalLoadedBuilding;

                    // A load that finishes after being superseded frees its model here, since the
                    // waiting loop below may already have exited with nothing to clean.
                    if (_currentBuildingLoadToken != originalBuildingLoadToken)
                    {
                        if (loadedBuilding != null && loadedBuilding.GameObject != null)
                        {
                            loadedBuilding.CleanUp();
                        }
                    }
                })
                .Catch(e => 
                { 
                    _logger.Log(e.Message, LogLevelType.Error);
                    // An error is logged and treated as completion with a null model, so callers
                    // get an empty tile rather than a rejection unless a newer load has taken
                    // over.
                    didComplete = true;
                });
            
            // Waits one frame at a time until the load finishes or a newer load replaces the
            // token.
            while (!didComplete && _currentBuildingLoadToken == originalBuildingLoadToken)
            {
                yield return null;
            }
            
            //Outside check for loads that came in while processing the current load
            if (_currentBuildingLoadToken != originalBuildingLoadToken)
            {
                if (loadedBuilding != null && loadedBuilding.GameObject != null)
                {
                    loadedBuilding.CleanUp();
                }

                var warning = $"BuildingTile-{Id}: Building load aborted due to new building load";
                _logger.Log(warning, LogLevelType.Warn);
                // Rejecting lets UpgradeBuilding's Catch run its callback, while the newer load's
                // promise is the one that resolves.
                promiseToResolve.RejectWithGenericException(warning);
                yield break;
            }

            // Resolves with null when the provider failed.
            promiseToResolve.Resolve(loadedBuilding);
        }

        /// <summary>
        /// With notify false the shared offset dictionary is left untouched for this tile; Dispose
        /// passes false.
        /// </summary>
        private void SetCurrentLoadedBuilding(ILoadedBuilding loadedBuilding, bool notify = true)
        {
            _currentLoadedBuilding = loadedBuilding;

            if (loadedBuilding == null)
            {
                MediatedView.SetOccupyTop(null);

                if (notify)
                {
                    BuildingTileBuildingOffsetDictionary.ClearBuildingOffset((byte)Id);
                }
            }
            else
            {
                // The occupy marker is looked up again for each new model, and is null when the
                // model has none.
                Vector3? occupyOffset = GetOccupyOffset();
                MediatedView.SetOccupyTop(occupyOffset);
                if (notify)
                {
                    BuildingTileBuildingOffsetDictionary.UpdateBuildingOffset((byte)Id, _currentLoadedBuilding.BuildingOffsetData);
                }
            }
        }

        private Vector3? GetOccupyOffset()
        {
            Transform offsetNode = _currentLoadedBuilding.GameObject.FindStartsWithNamedNode(OCCUPY_NULL_NAME);
            if (offsetNode == null)
            {
                return null;
            }
            
            // Converted into the model's local space, so the view gets an offset relative to the
            // model's transform.
            return _currentLoadedBuilding.GameObject.transform.InverseTransformPoint(offsetNode.position);
        }

        private void UpdateForSaleNoticeVisibility(BuildingData buildingData)
        {
            // Signs are only managed on the player's own board and for tile ids inside
            // BuildingTiles.
            if (BoardModel.BuildingTiles == null ||
                Id >= BoardModel.BuildingTiles.Count ||
                !BoardModel.IsOwnBoard)
            {
                return;
            }

            // A built tile never keeps a sign.
            if (buildingData.Level > 0)
            {
                PoolForSaleSign();
            }
            
            // While a model is loaded no new sign is placed, and an existing sign on a level-0
            // tile stays.
            if (_currentLoadedBuilding != null && _currentLoadedBuilding.GameObject != null || !BoardModel.IsOwnBoard)
            {
                return;
            }
            
            BuildingUpgradeData currentTileBuildingUpgradeData;
            var hasCurrentTileBuildingUpgradeData = QuestModel.TryGetBuildingUpgradeData(Id, out currentTileBuildingUpgradeData);
            
            // Example: a Regular quest for this tile on empty ground shows the sign; when false,
            // nothing is pooled here, so an existing sign stays unless the level is above 0.
            var noticeVisible = hasCurrentTileBuildingUpgradeData &&
                                currentTileBuildingUpgradeData.QuestType == QuestType.Regular &&
                                BuildingUtils.IsEmptyGround(buildingData);
            
            if (noticeVisible)
            {
                // An existing sign is reused instead of fetching another.
                if (_currentForSaleSign == null)
                {
                    _currentForSaleSign = BuildingResourceProvider.GetForSaleSign();
                }

                PathTileViewData[] pathTilesData = BoardModel.GetAllPathTilesByBuildingId((byte)Id);
                // The sign's size follows the number of path tiles tied to this building.
                _currentForSaleSign.SetTileSize(pathTilesData.Length);
                MediatedView.PositionSign(_currentForSaleSign);
            }
        }

        private void OnWorldObjectClick(RaycastHit hit)
        {
            // Only hits whose transform is this tile's own transform count, and only while the
            // engagement service allows building clicks.
            if (PlayerEngagementService.CanClickBuildings && hit.transform == transform)
            {
                this.GetSignal<BuildingClickedSignal>().Dispatch(BoardModel.BuildingTiles[Id]);
            }
        }

        private void PoolBuildingModel(bool notify = true)
        {
            if (_currentLoadedBuilding == null)
            {
                return;
            }
            
            // The view is told before the model is cleaned up.
            MediatedView.OnPoolBuilding();
            
            _currentLoadedBuilding.CleanUp();
            SetCurrentLoadedBuilding(null, notify);
        }

        private void PoolForSaleSign()
        {
            if (_currentForSaleSign == null)
            {
                return;
            }

            BuildingResourceProvider.ReturnForSaleSign(_currentForSaleSign);
            _currentForSaleSign = null;
        }

        private void PoolRubbleModel()
        {
            if (_currentRubbleModel == null)
            {
                return;
            }
            
            MediatedView.OnPoolRubble();
            
            // The rubble is returned together with the cached building data, not the incoming
            // data.
            BuildingResourceProvider.ReturnRubble(_currentBuildingData, _currentRubbleModel);
            _currentRubbleModel = null;
        }

        private void PoolHoverPrice()
        {
            MediatedView.DestroyHoverPrice();
        }

        //used to compare next incoming building data
        private void CacheBuildingData(BuildingData buildingData)
        {
            _currentBuildingData = buildingData.Clone();
        }

        public void Dispose()
        {
            MediatedView.OnPoolBuilding();
            // Passing false leaves the offset dictionary untouched while the tile is torn down.
            PoolBuildingModel(false);
            PoolRubbleModel();
            PoolForSaleSign();
            
            MediatedView.Dispose();
            // The GameObject is destroyed last, after every borrowed piece has been returned and
            // the view disposed.
            UnityEngine.Object.Destroy(gameObject);
        }

        public void SetVisiblity(bool visible, bool animate)
        {
            MediatedView.SetVisible(visible, animate);
            
            // Hiding, or showing an unset or undamaged tile, only changes visibility; showing a
            // damaged one reapplies damage, animated when requested.
            if (!visible || _currentBuildingData == null || !_currentBuildingData.IsDamaged)
                return;
            
            DamageBuilding(_currentBuildingData, animate);
        }
    }
}
