/*
 * Applies the result of an attack move on another player's board, as reported in the injected
 * ParamServerResponseAttackThrowDice. Execute first forwards the board owner score delta. It stops
 * early when the player is jailed, when no tile type was landed or when an owned board state came
 * back. Otherwise it switches on the landed tile type to change the building, dispatch the
 * matching signal and show and apply the gained resources. Damage, Destroy and Occupy results may
 * split the gain in half and show each half separately, the second after a coroutine delay, when
 * the tile carries a bonus. Attack and travel analytics are sent last, using a copy of the
 * building taken before any change.
 */
namespace BoardKings.Player.Commands
{
    using BoardKings.Analytics;
    using BoardKings.Analytics.Events;
    using BoardKings.Building;
    using BoardKings.Building.Signals;
    using BoardKings.Effects;
    using BoardKings.Economy;
    using BoardKings.Game.Session;
    using BoardKings.GUI.ResourceChangeIndicator.Signals;
    using BoardKings.Mingleboard.Data;
    using BoardKings.GameCamera;
    using BoardKings.Player.Remote.Signals;
    using BoardKings.Player.Signals;
    using BoardKings.ResourcesIndication;
    using BoardKings.Board;
    using BoardKings.Dice.Communication;
    using MideRel.Utils;
    using strange.extensions.command.impl;
    using System.Collections;
    using UnityEngine;

    public class AttackMovePlayerFinishedCommand : Command
    {
        public const float TILE_COIN_PARTICLES_EMITTED_PER_CASH_POINT = 0.2f;
        public const float TILE_CARROT_PARTICLES_EMITTED_PER_CARROT_POINT = 0.05f;

        /// <summary>
        /// Indicator scale set on the context for Damage, Destroy and Occupy results only.
        /// </summary>
        public const float ATTACK_INDICATOR_SCALE = 1.5f;

        /// <summary>
        /// Seconds the coroutine waits before showing and applying the second half of a bonus gain.
        /// </summary>
        private const float BONUS_INDICATOR_DELAY = 0.5f;

        [Inject]
        public IEffectManager EffectManager { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }

        [Inject]
        public BuildingDamagedSignal BuildingDamagedSignal { get; private set; }

        [Inject]
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }

        [Inject]
        public JailPlayerSignal JailPlayerSignal { get; set; }

        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; set; }

        [Inject]
        public BuildingBonusClaimedSignal BuildingBonusClaimedSignal { get; set; }

        [Inject]
        public ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; set; }

        /// <summary>
        /// Server result of the attack throw; every decision in this command is read from it.
        /// </summary>
        [Inject]
        public ServerResponseAttackThrowDice ParamServerResponseAttackThrowDice { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        public override void Execute()
        {
            // Dispatched before the early returns, so the owner's score changes even when the
            // player is jailed or no tile outcome follows.
            ModifyCurrentBoardOwnerScoreSignal
                .Dispatch(ParamServerResponseAttackThrowDice.BoardOwnerScoreDelta);

            // A jailed player or a missing landed tile type ends the command here, so no resources
            // are applied and no analytics are sent.
            if (this.PlayerModel.IsInJail || ParamServerResponseAttackThrowDice.LandedTileType == null)
            {
                return;
            }

            // A non-null owned board state also ends the command after the score change only.
            if (ParamServerResponseAttackThrowDice.OwnedBoardState != null)
            {
                return;
            }

            // The building linked to the landing position is changed in place by the Damage,
            // Destroy and Occupy branches; the tile position below is used as the indicator's
            // world position.
            int buildingID = this.BoardModel.GetAttachedBuildingId(ParamServerResponseAttackThrowDice.NewPosition);
            var buildingInfo = this.BoardModel.GetBuildingById(buildingID);
            var tilePosition = this.BoardModel.GetPathTile(ParamServerResponseAttackThrowDice.NewPosition).Position;

            // With a bonus, GainedResources / 2f is shown and applied twice, once now and once
            // after BONUS_INDICATOR_DELAY, so the two calls together account for the whole gain.
            BKResource showResource = ShouldShowBonusIndicator()
                ? ParamServerResponseAttackThrowDice.GainedResources / 2f
                : ParamServerResponseAttackThrowDice.GainedResources;

            // The indicator starts at the landed tile and animates to the UI only when the shown
            // resource has zero keys.
            ResourceIndicationContext context = new ResourceIndicationContext
            {
                WorldPosition = tilePosition,
                AnimateToUI = showResource.Keys == 0
            };

            // saving the value for analytics report, before we apply mods to the building (case for takeover)
            var originalBuildingInfo = buildingInfo.Clone();

            // Tile types without a case here change nothing on the board but still reach the
            // analytics below.
            switch (ParamServerResponseAttackThrowDice.LandedTileType)
            {
                // Premium and Key always use the full gain, because ShouldShowBonusIndicator only
                // accepts Damage, Destroy and Occupy.
                case MingleTileType.Premium:
                {
                    IndicateResourceChange(showResource, context);
                     
                    break;
                }

                case MingleTileType.Key:
                {
                    // Key is the only branch that turns on particles.
                    context.ShowParticles = true;
                    IndicateResourceChange(showResource, context);

                    break;
                }

                // Damage and Destroy tiles share one path; the server's BuildingDamage value, not
                // the tile type, picks which effect is played.
                case MingleTileType.Damage:
                    DamageDestroyBuilding(buildingID, buildingInfo, ParamServerResponseAttackThrowDice.BuildingDamage, showResource, context);
                    break;

                case MingleTileType.Destroy:
                    DamageDestroyBuilding(buildingID, buildingInfo, ParamServerResponseAttackThrowDice.BuildingDamage, showResource, context);
                    break;

                case MingleTileType.Occupy:
                {
                    // The building is marked as occupied by the attacking player before the
                    // takeover is announced.
                    buildingInfo.OccupiedBy = this.PlayerModel.GetMinglePlayerClone();
                    BuildingTakenOverDuringAttackSignal.Dispatch(buildingID, true);

                    context.Scale = ATTACK_INDICATOR_SCALE;

                    // Showing and applying the gain waits for the camera to finish resetting;
                    // AddOnce limits this to the next reset, and if that signal never fires the
                    // resources are not applied.
                    GameCameraService.ResetCameraToDefaultFinished.AddOnce(() =>
                    {
                        ShowChangeIndicator(showResource, context);
                    });

                    break;
                }

                case MingleTileType.PiggyBank:
                {
                    // Damages the board's first piggy bank, not the landed building, and shows no
                    // indicator; a board without one is left as it is.
                    var buildingTileData = this.BoardModel.GetFirstBuildingByType(BuildingType.PiggyBank);
                    if (buildingTileData != null)
                    {
                        DamagePiggyBank(buildingTileData.BuildingIndex, buildingTileData.BuildingData);
                    }

                    break;
                }

                case MingleTileType.Cop:
                    // The jail flag is set before analytics run, so the travel statistics record
                    // EnteredJail as true for this landing.
                    this.PlayerModel.IsInJail = true;
                    JailPlayerSignal.Dispatch(ParamServerResponseAttackThrowDice.NewPosition);
                    break;
            }

            // Both reports get the copy so they see the building's level and damaged flag from
            // before this attack.
            this.ReportAnalyticsAttack(originalBuildingInfo);
            this.ReportAnalyticsTravelStatistics(originalBuildingInfo);
        }

        /// <summary>
        /// Shows and applies the gain, which may be halved, then either schedules the second half
        /// or announces the claimed building bonus at once.
        /// </summary>
        private void ShowChangeIndicator(BKResource resource, ResourceIndicationContext context)
        {
            IndicateResourceChange(resource, context);
            ShowBonusIndicator(resource, context);
        }

        /// <summary>
        /// Every indicated amount is also added to the player's resources, so each call, the
        /// delayed one included, changes the balance.
        /// </summary>
        private void IndicateResourceChange(BKResource resource, ResourceIndicationContext context)
        {
            ResourcesIndicationService.IndicateResources(resource, context);
            ResourcesModel.ModifyResources(resource);
        }

        private void ShowBonusIndicator(BKResource resource, ResourceIndicationContext context)
        {
            if (ShouldShowBonusIndicator())
            {
                // A command is not a MonoBehaviour, so the coroutine is started on a helper
                // GameObject.
                JellyMonoHelper.HelperGameObject.StartCoroutine(ShowSecondBonusIndicator(resource, context, BONUS_INDICATOR_DELAY));
            }
            else
            {
                // Without a bonus split, the claim signal is sent right away for the landed
                // building's id.
                BuildingBonusClaimedSignal.Dispatch(BoardModel.GetAttachedBuildingId(ParamServerResponseAttackThrowDice.NewPosition));
            }
        }

        /// <summary>
        /// True only when the board owner grants bonus rewards, the tile distribution exists and
        /// covers the landing index, that entry has bonus resources, and the landed type is Damage,
        /// Destroy or Occupy. For example, a distribution of 20 entries with position 20 fails the
        /// bounds check, so no split happens. It is checked again when the indicator is shown.
        /// </summary>
        private bool ShouldShowBonusIndicator()
        {
            var tileMap = this.BoardModel.CurrenMingleTileTypeDistribution;
            var newPosition = ParamServerResponseAttackThrowDice.NewPosition;
            var landedTileTyle = ParamServerResponseAttackThrowDice.LandedTileType;

            return BoardModel.BoardOwner.IsBonusReward
                && tileMap != null && tileMap.Count > newPosition
                && tileMap[newPosition].BonusResources != null
                && landedTileTyle != null
                && (landedTileTyle == MingleTileType.Damage
                    || landedTileTyle == MingleTileType.Destroy
                    || landedTileTyle == MingleTileType.Occupy);
        }

        /// <summary>
        /// Waits the delay, applies the second half and only then reports the building bonus as
        /// claimed.
        /// </summary>
        private IEnumerator ShowSecondBonusIndicator(BKResource resource, ResourceIndicationContext context, float delay)
        {
            yield return new WaitForSeconds(delay);
            IndicateResourceChange(resource, context);
            this.BuildingBonusClaimedSignal.Dispatch(BoardModel.GetAttachedBuildingId(ParamServerResponseAttackThrowDice.NewPosition));
        }

        /// <summary>
        /// Only flags the piggy bank as damaged and signals it; no resources move here.
        /// </summary>
        private void DamagePiggyBank(int buildingIndex, BuildingData buildingData)
        {
            buildingData.IsDamaged = true;
            this.PiggyBankAttackedSignal.Dispatch(buildingIndex, true);
        }

        private void DamageDestroyBuilding(int buildingIndex, BuildingData buildingData, BuildingDamageType? damageType, BKResource resource, ResourceIndicationContext context)
        {
            // A null or None damage type leaves the building unchanged and shows no gain.
            if (damageType == null || damageType == BuildingDamageType.None)
            {
                return;
            }

            // Damage and Destroy both set the damaged flag; Destroy also resets the level to 0.
            buildingData.IsDamaged = true;

            context.Scale = ATTACK_INDICATOR_SCALE;

            if (damageType == BuildingDamageType.Damage)
            {
                // A plain damage shows the gain at once; a destroy waits for the camera reset.
                this.BuildingDamagedSignal.Dispatch(buildingIndex);
                ShowChangeIndicator(resource, context);
            }
            else if (damageType == BuildingDamageType.Destroy)
            {
                buildingData.Level = 0;
                this.BuildingDestroyedSignal.Dispatch(buildingIndex, true);

                this.GameCameraService.ResetCameraToDefaultFinished.AddOnce(() =>
                {
                    ShowChangeIndicator(resource, context);
                });
            }
        }

        private void ReportAnalyticsTravelStatistics(BuildingData oldBuildingData)
        {
            // Travel statistics are only recorded while a travel is active.
            if (!BKAnalyticsManager.IsInTravel)
            {
                return;
            }

            BKTravelStatistics travelStatistics = this.BKAnalyticsManager.TravelStatistics;

            MingleTileType? reportedResult = ParamServerResponseAttackThrowDice.LandedTileType;
            // A Hospital that was already damaged before this hit and gets a Damage tile is
            // recorded as Destroy.
            if (oldBuildingData.IsDamaged
                && reportedResult == MingleTileType.Damage
                && oldBuildingData.Type == BuildingType.Hospital)
            {
                reportedResult = MingleTileType.Destroy;
            }

            // Landmark status comes from the building as it was before the attack.
            bool isOnLandmark = oldBuildingData.LandmarkId != null;

            travelStatistics.ApplyMingleTypeLand(reportedResult, isOnLandmark);
            travelStatistics.AddEarnings(ParamServerResponseAttackThrowDice.GainedResources);
            travelStatistics.EnteredJail = this.PlayerModel.IsInJail;
        }

        private void ReportAnalyticsAttack(BuildingData oldBuildingData)
        {
            // Tile types that map to AttackType.None send no attack event.
            AttackType attackType = AnalyticsUtils.GetAttackType(ParamServerResponseAttackThrowDice.LandedTileType);

            if (attackType == AttackType.None)
            {
                return;
            }

            byte dest = ParamServerResponseAttackThrowDice.NewPosition;
            var buildingTileData = BoardModel.GetAttachedBuilding(dest);

            BKResource gainedResources = ParamServerResponseAttackThrowDice.GainedResources;

            // AttackId is the running total of attacks during a travel, and 0 outside of one.
            int attackId = BKAnalyticsManager.IsInTravel 
                ? BKAnalyticsManager.TravelStatistics.TotalAttacks
                : 0;

            var analyticsEvent = new BKAnalyticsEventAttack
            {
                Result = attackType.ToString(),
                AttackId = attackId,
                TravelId = SessionModel.TravelNumber,
                RemoteBuildingLevel = oldBuildingData.Level,
                RemoteBuildingTileId = dest,
                RemoteBoardLevel = BoardModel.BoardData.Level,
                RemoteBuildingType = BuildingUtils.GetBuildingTypeForAnalytics(oldBuildingData),
                RemoteBuildingId = buildingTileData.BuildingIndex,
                TotalCoinsEarned = gainedResources.Keys,
                TotalCashEarned = gainedResources.Cash,
                TotalGemsEarned = gainedResources.PremiumCurrency,
                RemoteUserId = BoardModel.BoardOwner.PublicPlayerId,
            };

            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }
    }
}
