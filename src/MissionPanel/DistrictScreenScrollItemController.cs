/*
 * One page of a snapping district list, showing that district's missions as a grid of pooled
 * slices, four per row. Initialize must run first, because it supplies the delegate and the pool
 * that LoadMissions needs. SetSelected waits a short cooldown and loads only if the item is still
 * selected. OnDeactivated clears the selection and returns every slice to the pool, showing the
 * loading animation. LoadMissions reuses the previous slices by position, takes extra ones from
 * the pool, and returns any surplus, so the slice array always matches the current mission list.
 */
using System.Collections;
using BoardKings.Path.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;

namespace BoardKings.MissionPanel
{
    public class DistrictScreenScrollItemController : MonoBehaviour, ISnappingListItem
    {
        private const float COOLDOWN_AFTER_SELECTION = 0.35f;
        private const int MAX_MISSIONS_PER_ROW = 4;

        [SerializeField]
        private GameObject _loadingAnimation;

        [SerializeField]
        private BuildingQuestSlice _missionPrefab;
        [SerializeField]
        private RectTransform _missionHolder;
        [SerializeField]
        private float _spacingBetweenMissions;
        [SerializeField]
        private float _spacingBetweenRows;

        private IMissionPanelDelegate _missionPanelDelegate;

        private FastPool _missionPrefabPool;
        private bool _isSelected;

        private BuildingQuestSlice[] _missionPrefabs;

        /// <summary>
        /// A single wait instance that every WaitToLoadMissions run shares.
        /// </summary>
        readonly WaitForSeconds _cooldownWait = new WaitForSeconds(COOLDOWN_AFTER_SELECTION);

        Transform ISnappingListItem.transform
        {
            get
            {
                return transform;
            }
        }

        public int ItemIndex
        {
            get;
            private set;
        }

        public DistrictType DistrictType
        {
            get;
            private set;
        }

        public void Initialize(int index, DistrictType districtType, IMissionPanelDelegate missionPanelDelegate)
        {
            ItemIndex = index;
            DistrictType = districtType;
            _missionPanelDelegate = missionPanelDelegate;

            _missionPrefabPool = FastPoolManager.GetPool(_missionPrefab, true);
        }

        public void Refresh()
        {
            LoadMissions();
        }

        public void OnDeactivated()
        {
            _isSelected = false;
            DisposeOfAllMissions();
        }

        public void SetSelected()
        {
            _isSelected = true;

            StartCoroutine(WaitToLoadMissions());
        }

        private IEnumerator WaitToLoadMissions()
        {
            yield return _cooldownWait;

            // OnDeactivated may have cleared the flag during the wait; in that case the page was
            // scrolled away and nothing is loaded.
            if (!_isSelected)
            {
                yield break;
            }

            LoadMissions();
        }

        private void DisposeOfAllMissions()
        {
            // The spinner is shown whenever slices are dropped, and LoadMissions hides it again.
            _loadingAnimation.gameObject.SafeSetActive(true);

            if (_missionPrefabs == null)
            {
                return;
            }

            for (int i = 0; i < _missionPrefabs.Length; i++)
            {
                BuildingQuestSlice slice = _missionPrefabs[i];

                _missionPrefabPool.FastDestroy(slice);
            }

            // Clearing the array makes the next load take every slice fresh from the pool instead
            // of reusing ones already returned.
            _missionPrefabs = null;
        }

        private void LoadMissions()
        {
            // Before Initialize there is no delegate, so nothing loads and the spinner state is
            // left as it is.
            if (_missionPanelDelegate == null)
            {
                return;
            }
            _loadingAnimation.gameObject.SafeSetActive(false);

            var missions = _missionPanelDelegate.GetMissionsForDistrict(DistrictType);
            var missionPrefabs = new BuildingQuestSlice[missions.Count];

            bool isUsingExistingPrefabs = _missionPrefabs != null;
            int rowIndex = 0;
            float columnHeight = 0;
            // Starts one spacing to the left so the first slice lands at x = 0, since each slice
            // is placed at columnWidth + spacing.
            float columnWidth = -_spacingBetweenMissions;
            float rowHeight = 0f;

            int i;
            for (i = 0; i < missions.Count; i++)
            {
                BuildingQuestSlice missionPrefab;
                if (isUsingExistingPrefabs && _missionPrefabs.Length > i)
                {
                    missionPrefab = _missionPrefabs[i];
                }
                else
                {
                    missionPrefab = _missionPrefabPool.FastInstantiate<BuildingQuestSlice>(_missionHolder);
                }

                missionPrefab.SetSlice(missions[i], _missionPanelDelegate);

                // This wraps to a new row after every fourth slice. With slice height 100 and row
                // spacing 20, rowHeight goes from 0 to -80, and x restarts at 0.
                if (rowIndex == MAX_MISSIONS_PER_ROW)
                {
                    rowHeight += -columnHeight + _spacingBetweenRows;
                    columnWidth = -_spacingBetweenMissions;
                    rowIndex = 0;
                }

                RectTransform missionRectTransform = missionPrefab.CachedTransform;
                // Falls back to the slice's own transform when no cached RectTransform is set.
                if (missionRectTransform == null)
                {
                    missionRectTransform = missionPrefab.transform as RectTransform;
                }
                missionRectTransform.localScale = Vector3.one;
                missionRectTransform.localPosition = Vector3.zero;
                missionRectTransform.anchoredPosition = new Vector2(columnWidth + _spacingBetweenMissions, rowHeight);
                // The row offset uses the height of the last slice placed. Widths chain: with
                // width 150 and spacing 10, x values run 0, 160, 320, 480.
                columnHeight = missionRectTransform.sizeDelta.y;
                columnWidth = missionRectTransform.anchoredPosition.x + missionRectTransform.sizeDelta.x;
                missionPrefabs[i] = missionPrefab;

                rowIndex++;
            }

            // The list shrank since the last load, so the leftover old slices go back to the pool.
            if (isUsingExistingPrefabs && i < _missionPrefabs.Length)
            {
                for (; i < _missionPrefabs.Length; i++)
                {
                    BuildingQuestSlice slice = _missionPrefabs[i];
                    _missionPrefabPool.FastDestroy(slice);
                }
            }

            _missionPrefabs = missionPrefabs;
        }
    }
}
