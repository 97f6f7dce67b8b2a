/*
 * Shows one building quest by choosing a sub-view prefab and taking an instance from that prefab's
 * fast pool, placed under this transform. Setup stores the quest data and position and dispatches
 * SetupFinished. OnPlayerDataChange then picks the prefab from the landmark data, quest type and
 * affordability, swaps the sub-view when the prefab changes, and pushes resources, progress,
 * position and the cached hover and big-mode flags into it. A sub-view is returned to its pool one
 * frame later by a coroutine. While that return is pending, a refresh is stored as a callback and
 * replayed once the return completes.
 */
using System;
using System.Collections;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using MideRel.Extensions;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.Quests
{
    public class QuestPanelMetaView : View, IBaseQuestView
    {
        [SerializeField]
        private BuildingQuestView _buildingQuestViewPrefab;

        [SerializeField]
        private DependencyBuildingQuestView _dependencyBuildingQuestPrefab;

        [SerializeField]
        private LandmarkClaimRewardQuestView _landmarkClaimRewardQuestViewPrefab;
        
        [SerializeField]
        private PoliceQuestView _policeQuestViewPrefab;

        [SerializeField]
        private CanAlmostAffordBuildingQuestView _canAlmostAffordbuildingQuestViewPrefab;

        [SerializeField]
        private QuickRecoveryBuildingQuestView _quickRecoveryBuildingQuestViewPrefab;

        [SerializeField]
        private LandmarkBuildingQuestView _landmarkBuildingQuestViewPrefab;

        [SerializeField]
        private QuickExpansionQuestView _quickExpandQuestViewPrefab;

        public BuildingQuestData QuestData { get; private set; }

        public bool IsSetup { get; private set; }

        /// <summary>
        /// False whenever no sub-view is showing.
        /// </summary>
        public bool IsOpen => _currentView != null && _currentView.IsOpen;

        /// <summary>
        /// Set only when the quest has upgrade data. Otherwise it keeps the value from an earlier
        /// Setup of this pooled instance.
        /// </summary>
        private QuestType _questType;
        private Vector3 _position;

        private bool _autoHover;

        private bool _bigModeAvailable;

        //View objects
        private BaseBuildingQuestView _currentPrefab;
        /// <summary>
        /// Compared with the newly chosen prefab to decide whether the current sub-view can be
        /// reused or must be swapped.
        /// </summary>
        private BaseBuildingQuestView _currentView;

        /// <summary>
        /// Set to 1 when a return to the pool is scheduled and back to 0 when the coroutine
        /// finishes. Deferred refreshes increment it.
        /// </summary>
        private int _waitForDestroy;
        /// <summary>
        /// Holds only the most recent deferred refresh, because each deferral overwrites it.
        /// </summary>
        private Action _onDestroySubMetaAction; 

        public readonly Signal SetupFinished = new Signal();

        #region Update view
        public void OnPlayerDataChange(BuildingAffordableType buildingAffordable, BKResource playerResources, int currentProgress,
            bool isInTutorial)
        {
            if (!IsSetup)
            {
                return;
            }

            // Defers the refresh when a new sub-view was created after a return was scheduled and
            // that return has not run yet. For example, a prefab swap schedules the old view's
            // return and instantiates the new one; a second refresh in the same frame is then held
            // until the coroutine replays it.
            if (_waitForDestroy > 0 && _currentView != null)
            {
                _waitForDestroy++;
                _onDestroySubMetaAction = () =>
                {
                    OnPlayerDataChange(buildingAffordable, playerResources, currentProgress, isInTutorial);
                };
                return;
            }

            _waitForDestroy = 0;
            // A cop-generation landmark that is time dependent always uses the claim-reward
            // prefab, whatever the affordability.
            var hasLandmark = QuestData.LandmarkData != null &&
                              QuestData.LandmarkData.BonusType == LandmarkBonusType.CopGeneration &&
                              QuestData.LandmarkData.IsTimeDependent;

            // During the tutorial an unaffordable quest shows no sub-view at all.
            if (isInTutorial && buildingAffordable == BuildingAffordableType.NotAffordable)
            {
                ReturnCurrentToPool();
                return;
            }

            var activeBuildingPrefab = hasLandmark ? _landmarkClaimRewardQuestViewPrefab : GetPrefabBasedOnAffordability(buildingAffordable);

            // GetPrefabBasedOnAffordability returns null for unhandled quest types, so the marker
            // is emptied.
            if (activeBuildingPrefab == null)
            {
                ReturnCurrentToPool();
                return;
            }

            // The old sub-view is returned only when a different prefab replaces it. Returning it
            // also clears _currentPrefab, so the next check instantiates the new one.
            if (activeBuildingPrefab != _currentPrefab && _currentPrefab != null)
            {
                ReturnCurrentToPool();
            }

            if (activeBuildingPrefab != _currentPrefab)
            {
                _currentPrefab = activeBuildingPrefab;
                // If no pool is returned, _currentPrefab is still updated but no sub-view is
                // created, and the block below is skipped.
                var pool = FastPoolManager.GetPool(activeBuildingPrefab, true);
                if (pool != null)
                {
                    pool.NotificationType = PoolItemNotificationType.TakeAndDo;
                    pool.ParentOnCache = true;
                    _currentView = pool.FastInstantiate<BaseBuildingQuestView>(transform);
                }
            }

            // The cached flags are applied before Setup, so a freshly taken sub-view starts with
            // the panel's current hover and big-mode state.
            if (_currentView != null)
            {
                _currentView.AutoHover = _autoHover;
                _currentView.BigModeAvailable = _bigModeAvailable;
                _currentView.Setup(playerResources, currentProgress, QuestData, _position);
                // When the sub-view opens, the whole marker is moved to the last sibling so it
                // draws above the other markers.
                _currentView.OnQuestViewOpen.AddListener(OnCurrentViewOpen);
            }
        }

        /// <summary>
        /// Does not refresh the sub-view itself. Listeners on SetupFinished, such as the mediator's
        /// refresh, do that.
        /// </summary>
        public void Setup(BuildingQuestData questData, Vector3 position)
        {
            QuestData = questData;
            if (questData.UpgradeData != null)
            {
                _questType = questData.UpgradeData.QuestType;
            }

            _position = position;
            IsSetup = true;
            SetupFinished.Dispatch();
        }

        public void BringToFront()
        {
            transform.SetAsLastSibling();
        }

        public Vector3 QuestWorldPosition => _position;

        /// <summary>
        /// Caches the value for sub-views created later and forwards it to the current one, if any.
        /// </summary>
        public bool AutoHover
        {
            get { return _autoHover; }
            set
            {
                _autoHover = value;
                if (_currentView != null)
                {
                    _currentView.AutoHover = value;
                }
            }
        }

        public bool BigModeAvailable
        {
            get { return _bigModeAvailable; }
            set
            {
                _bigModeAvailable = value;
                if (_currentView != null)
                {
                    _currentView.BigModeAvailable = value;
                }
            }
        }

        #endregion

        public void SetSiblingIndex(int index)
        {
            transform.SetSiblingIndex(index);
        }

        #region Pool handling

        public void OnInstatiate()
        {

        }

        /// <summary>
        /// Clearing IsSetup makes OnPlayerDataChange return early until Setup runs again.
        /// </summary>
        public void Reset()
        {
            IsSetup = false;
            ReturnCurrentToPool();
        }

        /// <summary>
        /// The listener is removed and the field is cleared at once, while the actual pool return
        /// waits a frame. A refresh in the same call therefore sees no current view and can create
        /// a new one.
        /// </summary>
        private void ReturnCurrentToPool()
        {
            if (_currentView != null)
            {
                _waitForDestroy = 1;
                //This New Fast Pool crashed when destroying in the same frame :/
                JellyMonoHelper.HelperGameObject.StartJellyCoroutine(ReturnCurrentToPool(_currentView, _currentPrefab));
                _currentView.OnQuestViewOpen.RemoveListener(OnCurrentViewOpen);
                _currentView = null;
            }

            _currentPrefab = null;
        }

        private void OnCurrentViewOpen()
        {
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Works on the view and prefab passed in, because the fields have already been cleared or
        /// reassigned by the time this runs. After returning the view, it resets the counter and
        /// replays any deferred refresh once.
        /// </summary>
        private IEnumerator ReturnCurrentToPool(BaseBuildingQuestView currentView, BaseBuildingQuestView currentPrefab)
        {
            yield return null;
            var pool = FastPoolManager.GetPool(currentPrefab.gameObject, true);
            pool.NotificationType = PoolItemNotificationType.TakeAndDo;
            pool.FastDestroy(currentView);
            _waitForDestroy = 0;
            _onDestroySubMetaAction.SafeInvoke();
            _onDestroySubMetaAction = null;
        }

        #endregion

        #region Utils

        /// <summary>
        /// A landmark action always wins. Otherwise the choice follows the quest type. A Dependency
        /// or CityUpgrade quest on a Police building uses the police prefab. A Regular or Repair
        /// quest that is AffordableWithGems uses the almost-affordable prefab. Any unlisted type
        /// returns null.
        /// </summary>
        private BaseBuildingQuestView GetPrefabBasedOnAffordability(BuildingAffordableType affordAble)
        {
            if (QuestData.LandmarkActionType.HasValue)
            {
                return _landmarkBuildingQuestViewPrefab;
            }
            switch (_questType)
            {
                case QuestType.Dependency:
                case QuestType.CityUpgrade:
                    if (QuestData.BuildingTileData.BuildingData.Type == BuildingType.Police)
                    {
                        return _policeQuestViewPrefab;
                    }
                    return _dependencyBuildingQuestPrefab;
                case QuestType.QuickRecovery:
                    return _quickRecoveryBuildingQuestViewPrefab;
                case QuestType.QuickExpansion:
                    return _quickExpandQuestViewPrefab;
                case QuestType.Regular:
                case QuestType.Repair:
                    if (affordAble == BuildingAffordableType.AffordableWithGems)
                    {
                        return _canAlmostAffordbuildingQuestViewPrefab;
                    }
                    return _buildingQuestViewPrefab;
                default:
                    return null;
            }
        }

        #endregion
    }
}
