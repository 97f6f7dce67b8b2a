/*
 * Keeps one pooled quest marker view in step with player and building data. On register it listens
 * to the player-data, building-data and view SetupFinished signals, and it refreshes at once if
 * the view is already set up. Each refresh reads the active quest progress, the upgrade
 * affordability adjusted by quest type, a clone of the player's resources and the tutorial flag,
 * then passes them to the view's OnPlayerDataChange. The pool callbacks reuse OnRegister and
 * OnRemove, so the listeners are attached on each borrow and detached on each return.
 */
using BoardKings.Analytics;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Player.Signals;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Quests
{
    public class QuestPanelMetaMediator : Mediator,
        IFastPoolItem
    {
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        #region Dependencies

        [Inject]
        public QuestPanelMetaView QuestPanelMetaView { get; set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        #endregion

        #region Unity

        /// <summary>
        /// Listeners are added before the immediate refresh. If the view was set up before this
        /// mediator registered, SetupFinished has already fired, so the refresh must happen here or
        /// the marker would stay empty until some data changed.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);
            BuildingDataChangedSignal.AddListener(OnBuildingDataChanged);

            if (QuestPanelMetaView.IsSetup)
            {
                OnPlayerDataChanged();
            }

            QuestPanelMetaView.SetupFinished.AddListener(OnPlayerDataChanged);
        }

        /// <summary>
        /// Removes the same three listeners OnRegister added, then lets the base mediator finish
        /// its removal.
        /// </summary>
        public override void OnRemove()
        {
            PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);
            BuildingDataChangedSignal.RemoveListener(OnBuildingDataChanged);
            QuestPanelMetaView.SetupFinished.RemoveListener(OnPlayerDataChanged);
            base.OnRemove();
        }

        #endregion

        #region IFastPoolItem

        /// <summary>
        /// A pool take calls OnRegister directly, so the signal subscriptions are made once per
        /// borrow. OnFastDestroy removes them when the item goes back.
        /// </summary>
        public virtual void OnFastInstantiate()
        {
            OnRegister();
            QuestPanelMetaView.OnInstatiate();
        }

        /// <summary>
        /// Listeners are removed first, then Reset clears IsSetup and sends the current sub-view
        /// back to its pool.
        /// </summary>
        public virtual void OnFastDestroy()
        {
            OnRemove();
            QuestPanelMetaView.Reset();
        }

        #endregion

        #region Player Data change

        /// <summary>
        /// The building id is ignored. Any building change triggers the same full refresh as a
        /// player-data change.
        /// </summary>
        private void OnBuildingDataChanged(int buildingId)
        {
            OnPlayerDataChanged();
        }

        private void OnPlayerDataChanged()
        {
            // Setup has not assigned quest data yet; SetupFinished triggers the first refresh.
            if (QuestPanelMetaView.QuestData == null)
            {
                return;
            }

            // With no active progression quest the progress passed to the view is 0.
            var currentProgress = QuestModel.ActiveProgressionQuest != null ? QuestModel.ActiveProgressionQuest.CurrentProgress : 0;
            var buildingAffordable = QuestModel.GetUpgradeAffordability(QuestPanelMetaView.QuestData.UpgradeData);
            buildingAffordable = CheckBuildingAffordability(buildingAffordable);
            var playerResources = ResourcesModel.GetPlayerResourcesClone();
            QuestPanelMetaView.OnPlayerDataChange(buildingAffordable, playerResources, currentProgress, PlayerModel.IsOnTutorial);
        }

        /// <summary>
        /// Adjusts the model's affordability by quest type. A Dependency quest outside the tutorial
        /// and any CityUpgrade quest count as Affordable. Regular and Repair keep the raw value, so
        /// AffordableWithGems survives and the view can pick its almost-affordable prefab. Every
        /// other case, including Dependency during the tutorial, falls through to the final line.
        /// For example, Dependency in the tutorial with AffordableWithGems becomes NotAffordable.
        /// </summary>
        private BuildingAffordableType CheckBuildingAffordability(BuildingAffordableType buildingAffordable)
        {
            // Quests with no upgrade data, or with a landmark action, are always treated as
            // affordable.
            if (QuestPanelMetaView.QuestData.UpgradeData == null || QuestPanelMetaView.QuestData.LandmarkActionType.HasValue)
            {
                return BuildingAffordableType.Affordable;
            }

            switch (QuestPanelMetaView.QuestData.UpgradeData.QuestType)
            {
                case QuestType.Dependency:
                    if (!PlayerModel.IsOnTutorial)
                    {
                        return BuildingAffordableType.Affordable;
                    }
                    break;
                case QuestType.CityUpgrade:
                    return BuildingAffordableType.Affordable;
                case QuestType.QuickRecovery:
                case QuestType.QuickExpansion:
                    break;
                case QuestType.Regular:
                case QuestType.Repair:
                    return buildingAffordable;
            }

            // Collapses the value to two states: anything other than Affordable becomes
            // NotAffordable.
            return buildingAffordable == BuildingAffordableType.Affordable ? BuildingAffordableType.Affordable : BuildingAffordableType.NotAffordable;
        }

        #endregion
    }
}
