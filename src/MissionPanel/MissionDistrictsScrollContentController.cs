/*
 * Builds one horizontally laid-out screen per district inside a scroll snapper and keeps track of
 * which district is focused. Initialize creates the screens, hands them to the snapper and jumps
 * to the starting district, and only then subscribes to the snapper's signals. Later snaps update
 * the current district type and the selected index, call the screen's selection hook and raise
 * FocusedItemChanged for listeners. SelectDistrict, Refresh and AdjustUIToScreenSize all read the
 * controller array, so they assume Initialize has already run with at least one district.
 */
using System.Linq;
using BoardKings.Path.Data;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel
{
    public class MissionDistrictsScrollContentController : BaseScrollContentController, global::Utils.GUI.IScreenUIAdjustable
    {
        [SerializeField]
        private RectTransform _contentHolder;

        /// <summary>
        /// Filled once by Initialize; the index in this array equals each screen's ItemIndex,
        /// because InitializeDistrictScreens passes the loop counter to Initialize.
        /// </summary>
        private DistrictScreenScrollItemController[] _districtScrollItemControllers;
        /// <summary>
        /// Updated on every snap before the range check, so it can hold an index with no screen; in
        /// that case Refresh finds nothing and does nothing.
        /// </summary>
        private int _selectedIndex;

        /// <summary>
        /// Set only by the starting snap and the snap handler, never by SelectDistrict directly, so
        /// it reflects where the snapper actually landed.
        /// </summary>
        private DistrictType _currentDistrictType;
        
        private Vector2 _districtScreenSize;
        public Vector2 DistrictScreenSize { get { return _districtScreenSize; } }

        public readonly strange.extensions.signal.impl.Signal<DistrictType> FocusedItemChanged = new strange.extensions.signal.impl.Signal<DistrictType>();

        public void Initialize(DistrictType[] districtTypes, IMissionPanelDelegate missionPanelDelegate, DistrictType selectedDistrict)
        {
            // Runs at most once: a second call returns because the array already exists, which
            // keeps screens from being spawned twice.
            if (_districtScrollItemControllers != null || districtTypes.IsNullOrEmpty())
                return;

            _districtScrollItemControllers = InitializeDistrictScreens(districtTypes, missionPanelDelegate);
            _scrollSnapper.Initialize(_districtScrollItemControllers.Cast<ISnappingListItem>().ToList());
            SnapToStartingDistrict(selectedDistrict);

            // Listeners are attached after the starting district is applied, so the snap handler
            // does not run for that initial positioning; SnapToStartingDistrict sets the same
            // state itself.
            AddListeners();
        }
        
        public void SelectDistrict(DistrictType districtType, bool immediate)
        {
            // Asking for the district already in focus is a no-op, and an unknown district type
            // finds no screen and is ignored below.
            if (_currentDistrictType == districtType)
                return;

            DistrictScreenScrollItemController districtScreenController = GetDistrictScreenController(districtType);

            if (districtScreenController == null)
                return;
            
            _scrollSnapper.SnapToItemIndex(districtScreenController.ItemIndex, immediate);
        }

        public void Refresh()
        {
            // Uses the last snapped index; before any snap this is the starting district's index.
            DistrictScreenScrollItemController districtScreenController = GetDistrictScreenController(_selectedIndex);

            if (districtScreenController == null)
                return;

            districtScreenController.Refresh();
        }

        public void RemoveListeners()
        {
            _scrollSnapper.ItemChanged.RemoveListener(OnDistrictScreenSnapped);
            _scrollSnapper.RequestItemDeActivate.RemoveListener(OnDistrictDeactivated);
        }

        public void AdjustUIToScreenSize(global::Utils.GUI.ICanvasScreenManager canvasScreenManager)
        {
            // Screens are shrunk by the inverse of the ratio, e.g. a ratio of 1.25 gives a scale
            // of 0.8 on x and y while z stays 1.
            var reversedRatio = 1f / canvasScreenManager.GoldenAspectRatio;
            var currentScale = new Vector3(reversedRatio, reversedRatio, 1);

            for (int i = 0; i < _districtScrollItemControllers.Length; i++)
            {
                _districtScrollItemControllers[i].transform.localScale = currentScale;
            }
        }

        public void AdjustContentToScroller()
        {
            // Keeps the content width computed in InitializeDistrictScreens and takes the height
            // from the snapper's rect, since that method leaves the height at 0.
            _contentHolder.sizeDelta = new Vector2(_contentHolder.sizeDelta.x, (_scrollSnapper.transform as RectTransform).rect.height);
        }

        private DistrictScreenScrollItemController[] InitializeDistrictScreens(DistrictType[] districtTypes, IMissionPanelDelegate missionPanelDelegate)
        {
            DistrictScreenScrollItemController[] result = new DistrictScreenScrollItemController[districtTypes.Length];
            _districtScreenSize = Vector2.zero;

            Vector2 pos = Vector2.zero;
            for (int i = 0; i < districtTypes.Length; i++)
            {
                var item = Instantiate(_genericItem);
                item.transform.SetParent(_itemRoot, false);

                var districtPanelController = item.GetComponent<DistrictScreenScrollItemController>();
                if(districtPanelController != null)
                    districtPanelController.Initialize(i, districtTypes[i], missionPanelDelegate);

                var itemRect = item.transform as RectTransform;
                if (itemRect != null)
                {
                    itemRect.localScale = Vector3.one;
                    itemRect.localPosition = Vector3.zero;
                    // Each screen starts one previous-screen width to the right of the last one.
                    // With 1080-wide screens: item 0 at x 0, item 1 at 1080, item 2 at 2160, item
                    // 3 at 3240.
                    itemRect.anchoredPosition = new Vector2 (pos.x + _districtScreenSize.x, 0);
                    _districtScreenSize = itemRect.sizeDelta;
                    pos = itemRect.anchoredPosition;
                }

                result[i] = districtPanelController;
            }

            // pos holds the last screen's position, so the content width becomes (count − 1) ×
            // width, 3240 for four 1080-wide screens, with height 0 until AdjustContentToScroller
            // runs.
            _contentHolder.sizeDelta = pos;
            return result;
        }

        private void SnapToStartingDistrict(DistrictType selectedDistrict)
        {
            int index = 0;
            // Falls back to the first screen when the requested district has no screen; with no
            // screens at all the index stays 0.
            var districtScreenScrollItemController = GetDistrictScreenController(selectedDistrict) ?? GetDistrictScreenController(0);

            if (districtScreenScrollItemController != null)
            {
                _currentDistrictType = districtScreenScrollItemController.DistrictType;
                index = districtScreenScrollItemController.ItemIndex;

                // The starting screen gets Refresh rather than SetSelected, and the focus signal
                // is still dispatched so listeners learn the initial district.
                districtScreenScrollItemController.Refresh();
                FocusedItemChanged.Dispatch(_currentDistrictType);
            }

            _selectedIndex = index;
            _scrollSnapper.ApplyContentPositionToIndex(index);
        }

        private void AddListeners()
        {
            _scrollSnapper.ItemChanged.AddListener(OnDistrictScreenSnapped);
            _scrollSnapper.RequestItemDeActivate.AddListener(OnDistrictDeactivated);
        }
        
        private void OnDistrictScreenSnapped(int itemIndex)
        {
			_selectedIndex = itemIndex;

            var districtScreenScrollItemController = GetDistrictScreenController(itemIndex);

            if (districtScreenScrollItemController == null)
                return;

            _currentDistrictType = districtScreenScrollItemController.DistrictType;

            districtScreenScrollItemController.SetSelected();
            FocusedItemChanged.Dispatch(districtScreenScrollItemController.DistrictType);
        }

        private void OnDistrictDeactivated(int itemIndex)
        {
            var districtScreenScrollItemController = GetDistrictScreenController(itemIndex);

            if (districtScreenScrollItemController == null)
                return;

            districtScreenScrollItemController.OnDeactivated();
        }

        private DistrictScreenScrollItemController GetDistrictScreenController(int itemIndex)
        {
            // Returns null for negative or out-of-range indices instead of throwing.
            if (itemIndex >= 0 && _districtScrollItemControllers.Length > itemIndex)
                return _districtScrollItemControllers[itemIndex];

            return null;
        }

        private DistrictScreenScrollItemController GetDistrictScreenController(DistrictType districtType)
        {
            // Linear search that returns the first screen with a matching type, or null when none
            // matches.
            for (var i = 0; i < _districtScrollItemControllers.Length; i++)
            {
                if (_districtScrollItemControllers[i].DistrictType == districtType)
                    return _districtScrollItemControllers[i];
            }

            return null;
        }
    }
}
