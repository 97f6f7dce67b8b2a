/*
 * Builds and manages the landmark cards inside a scroll snapper. The first Initialize instantiates
 * one card per model from the generic item prefab, gives them to the snapper, snaps to index 0 and
 * subscribes to events. Snapper activate and deactivate requests focus or unfocus the card at that
 * index, a snap raises FocusedItemChanged, and a card click snaps to that card while scrolling is
 * active. Place mode, displace mode and button visibility are forwarded to every card. Later
 * Initialize calls only replace the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BoardKings.Utils.GUI;
using MideRel.Logs;

namespace BoardKings.Landmarks.UI
{
    public class LandmarksScrollContentController : BaseScrollContentController
    {
        /// <summary>
        /// Each position in this list equals that card's ItemIndex, because CreateItemControllers
        /// passes its loop counter as the index.
        /// </summary>
        List<LandmarkScrollItemController> _landmarkScrollItemControllers;

        public readonly strange.extensions.signal.impl.Signal<int> FocusedItemChanged = new strange.extensions.signal.impl.Signal<int>();

        Action<LandmarkListItemModel> _onLandmarkButtonClicked;

        public void Initialize(Action<LandmarkListItemModel> onLandmarkButtonClicked, List<LandmarkListItemModel> landmarksModelList)
        {
            // Stored before the early return, but cards built earlier keep the callback they
            // received in their own Initialize.
            _onLandmarkButtonClicked = onLandmarkButtonClicked;

            if (_landmarkScrollItemControllers != null)
            {
                return;
            }

            _landmarkScrollItemControllers = CreateItemControllers(landmarksModelList);

            _scrollSnapper.Initialize(_landmarkScrollItemControllers.Cast<ISnappingListItem>().ToList());
            _scrollSnapper.ApplyContentPositionToIndex(0);

            AddListeners();
        }

        /// <summary>
        /// Mirrors AddListeners and iterates the card list, so Initialize must have run first.
        /// </summary>
        public void RemoveListeners()
        {
            foreach(var item in _landmarkScrollItemControllers)
            {
                item.LandmarkClicked.RemoveListener(OnLandmarkClickInitiated);
            }

            _scrollSnapper.ItemChanged.RemoveListener(OnLandmarkSnapped);
            _scrollSnapper.RequestItemActivate.RemoveListener(FocusLandmark);
            _scrollSnapper.RequestItemDeActivate.RemoveListener(UnfocusLandmark);
        }

        public void SetDisplaceMode(bool enable)
        {
            foreach (var landmarkItem in _landmarkScrollItemControllers)
            {
                if (enable)
                {
                    landmarkItem.EnterDisplaceMode();
                }
                else
                {
                    landmarkItem.ExitPlaceDisplaceMode();
                }
            }
        }

        public void SetPlaceMode(bool enable)
        {
            foreach (var landmarkItem in _landmarkScrollItemControllers)
            {
                if (enable)
                {
                    landmarkItem.EnterPlaceMode();
                }
                else
                {
                    landmarkItem.ExitPlaceDisplaceMode();
                }
            }
        }

        public void SetButtonsForFocusedItem(bool enable)
        {
            foreach (var item in _landmarkScrollItemControllers)
            {
                item.SetButtonsForFocusedItem(enable);
            }
        }

        /// <summary>
        /// Example: if index 3 is a Revert card, the list stays on 3. Otherwise it snaps to the
        /// lowest-index Revert card, or to 0 if there is none. ElementAtOrDefault yields null for
        /// an out-of-range index, so that case also takes the search.
        /// </summary>
        public void FocusOnClosestRevert(int activeIndex)
        {
            //If current focused item is a revert: keep focus, focus on closest revert otherwise.
            bool shouldFocusClosestRevert = _landmarkScrollItemControllers.ElementAtOrDefault(activeIndex) != null
                && _landmarkScrollItemControllers[activeIndex].GetLandmarkButtonType() == LandmarkCardButtonType.Revert;

            if (!shouldFocusClosestRevert)
            {
                var closestChangeItemController = _landmarkScrollItemControllers.FirstOrDefault(landmark => landmark.GetLandmarkButtonType() == LandmarkCardButtonType.Revert);
                SnapToIndex(closestChangeItemController != null ? closestChangeItemController.ItemIndex : 0);
            }
            else
            {
                SnapToIndex(activeIndex);
            }
        }

        List<LandmarkScrollItemController> CreateItemControllers(List<LandmarkListItemModel> landmarksModelList)
        {
            var landmarkInstances = new List<LandmarkScrollItemController>();

            int iterator = 0;
            foreach (var landmarkItemModel in landmarksModelList)
            {
                var landmarkItem = GameObject.Instantiate(_genericItem);
                // Passing false keeps the prefab's local layout under _itemRoot; scale and
                // position are then reset to one and zero.
                landmarkItem.transform.SetParent(_itemRoot, false);

                var landmarkItemScript = landmarkItem.GetComponent<LandmarkScrollItemController>();

                if (landmarkItemScript != null)
                {
                    landmarkItemScript.Initialize(iterator, landmarkItemModel, _onLandmarkButtonClicked);
                }

                var rectTransform = landmarkItem.GetComponent<RectTransform>();

                if (rectTransform != null)
                {
                    rectTransform.localScale = Vector3.one;
                    rectTransform.localPosition = Vector3.zero;
                }

                landmarkInstances.Add(landmarkItemScript);

                iterator++;
            }

            return landmarkInstances;
        }

        void AddListeners ()
        {
            foreach (var controller in _landmarkScrollItemControllers)
            {
                controller.LandmarkClicked.AddListener(OnLandmarkClickInitiated);
            }

            _scrollSnapper.ItemChanged.AddListener(OnLandmarkSnapped);
            _scrollSnapper.RequestItemActivate.AddListener(FocusLandmark);
            _scrollSnapper.RequestItemDeActivate.AddListener(UnfocusLandmark);
        }

        /// <summary>
        /// Clicks are ignored unless the snapper reports that scrolling is active.
        /// </summary>
        void OnLandmarkClickInitiated(int itemIndex)
        {
            if (_scrollSnapper.IsScrollActive)
            {
             _scrollSnapper.SnapToItemIndex(itemIndex, false);
            }
        }

        void UnfocusLandmark(int itemIndex)
        {
            GetLandmarkItemController(itemIndex).UnfocusLandmark();
        }

        void FocusLandmark(int itemIndex)
        {
            GetLandmarkItemController(itemIndex).FocusLandmark();
        }

        /// <summary>
        /// Checks the index against the list bounds. An out-of-range index is logged as an error
        /// and returns null.
        /// </summary>
        LandmarkScrollItemController GetLandmarkItemController(int itemIndex)
        {
            if (itemIndex >= 0 && _landmarkScrollItemControllers.Count > itemIndex)
            {
                return _landmarkScrollItemControllers[itemIndex];
            }

            JalsaVio.Log("Out of bounds when trying to retrieve theme box controller index " + itemIndex, LogLevelType.Error);

            return null;
        }

        /// <summary>
        /// Re-dispatches the snapper's new item index to outside listeners.
        /// </summary>
        void OnLandmarkSnapped(int itemIndex)
        {
            FocusedItemChanged.Dispatch(itemIndex);
        }
    }
}
