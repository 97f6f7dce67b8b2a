using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MideRel.Logs;

namespace MideRel.UI.DynamicScrollList
{
	/// <summary>
	/// Base dynamic scroll list.
	/// A user-interface class that directly implements the IOC framework
	/// and represents a scrollable list of items directly dependant on
	/// external data fetching logic.
	/// </summary>
	public abstract class BaseDynamicScrollList<T> : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler where T : IDynamicListItem
	{
		#region Serialized members

		[Tooltip("The offset of the first item's pivot")][SerializeField]
		protected Vector2 _zeroItemPositionOffset = Vector2.zero;

		[Tooltip("The spacing between items")][SerializeField]
		private float _itemSpacing = 10;

		[Tooltip("Enable this to make the list auto-calculate the maximum/minimum items to display")][SerializeField]
		private bool _autoCalculateSize = true;

		[Tooltip("The maximum amount of items the list will contain simultaneously")][SerializeField]
		private int _maxConcurrentItems = 10;

		[Tooltip("The min amount of items to contain when scrolling all the way to the end")][SerializeField]
		private int _minConcurrentItems = 3;

		[Tooltip("Sets if this scroller is vertical (default) or horizontal")][SerializeField]
		private ScrollAxisType _scrollAxis;

		[Tooltip("Sort order of the list items (left/right, bottom/top)")][SerializeField]
		private SortDirectionType _sortDirection;

		[Tooltip("Maximum inertial velocity")][SerializeField]
		private float _maxIneriaVelocity = 20f;

		[Tooltip("Inertia decelleration")][SerializeField]
		private float _inertiaDecceleration = 0.4f;

		[Tooltip("Toggle inertia")][SerializeField]
		private bool _inertia = true;

		[Tooltip("Elastic edge range")][SerializeField]
		private float _elasticEdgeRange = 10;

		[Tooltip("Pushback force/speed of the elastic edge")][SerializeField]
		private float _elasticForce = 3;

		[SerializeField]
		[Tooltip("Should show half items when scrolled to the end")]
		private bool _showHalfItemsAtMax = false;

		#endregion
		#region Private members

		// A cache of item data-index(key)/list-item(Value) pairs used to
		// dynamically create and dispose the list item objects
		protected readonly Dictionary<int, T> _listItemCacheByDataIndex = new Dictionary<int, T>();

		// The height of the list as was last measured...
		private float _lastListHeight;

		// A dynamic list item provider injected into this list
		private IDynamicListProvider<T> _provider;

		// A cached reference to the RectTransform itself for perf optimization
		private RectTransform _cachedRectTransform;

		/// <summary>
		/// Holds the previous drag sample; it is replaced on each OnDrag so the deltas add up step
		/// by step.
		/// </summary>
		private Vector2 _originDragPosition;
		private float _lastDragVelocity;
		private bool _isDragging;

		// contains the data index of the first visible item in the list
		private int _firstVisibleItemDataIndex;

		// the position offset from the top edge of the list to the first visible item
		private float _firstVisibleItemOffset;

		// the "true" position of the list, as in total item height multiplied by first visible item data index plus the first visible item offset
		private float _virtualListPosition;

		// the "empty" space in the list that's neither defined as actual list range or as part of a list item
		// e.g: list with a height of xxx-> 3.5 items * 100 per item = 350 -> remaining room for item = 3.5 - 350%3.5 = yy
		private float	_remainingItemSize;

		// Represents the unique scene-instance id of the list item we pressed
		// the last time we've pressed the list.
		//
		// This is utilized to allow for click detection
		// in case we get a pointerDown event but not a 
		// pointerUp event.
		private int? _lastPointerDownInstanceId;

		#endregion
		#region Private properties

		/// <summary>
		/// Gets the cached rect transform belonging to this object as a simple optimization
		/// </summary>
		/// <value>The cached rect transform.</value>
		private RectTransform CachedRectTransform
		{
			get
			{
				if (_cachedRectTransform == null)
				{
					_cachedRectTransform = GetComponent<RectTransform>();
				}

				return _cachedRectTransform;
			}
		}

		/// <summary>
		/// Item size plus spacing, the step between item positions; throws if no provider is set.
		/// </summary>
		private float TotalItemScrollAxisSize
		{
			get
			{
				if (_provider == null)
				{
					throw new Exception("Cannot get row height for uninitialzied list.");
				}

				return ItemScrollAxisSize + _itemSpacing;
			}
		}

		/// <summary>
		/// the size of a single item in a single dimension (width/height according to scroll axis)
		/// </summary>
		private float ItemScrollAxisSize
		{
			get
			{
				switch (_scrollAxis)
				{
				case ScrollAxisType.Horizontal:
					return _provider.ItemWidth;
				case ScrollAxisType.Vertical:
					return _provider.ItemHeight;
					
				default:
					throw new Exception("Unknown scroll axis: " + _scrollAxis);
				}
			}
		}

		/// <summary>
		/// the Sort multiplier of the current list according to its "_sortDirection" value
		/// </summary>
		private int ScrollSortDirection
		{
			get
			{
				switch (_sortDirection)
				{
				case SortDirectionType.Ascending:
					return 1;
				case SortDirectionType.Descending:
					return -1;

				default:
					throw new Exception("Unknown sort direction: " + _sortDirection);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this list is currently responding to user drag.
		/// </summary>
		/// <value><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</value>
		public bool IsDragging
		{
			get
			{
				return _isDragging;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is scrolling as a resut of user drag
		/// that is, not because the use forced a scroll.
		/// </summary>
		/// <value><c>true</c> if this instance is scrolling; otherwise, <c>false</c>.</value>
		public bool IsScrolling
		{
			get
			{
				// Any nonzero last delta counts, so dragging itself also sets this to true.
				return _lastDragVelocity != 0f;
			}
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Sets up a dynamic list anew, clearing previous items and
		/// resetting the conrent to display the top of the list.
		/// </summary>
		/// <param name="provider">The dynamic list item provider.</param>
		public virtual void Setup(IDynamicListProvider<T> provider)
		{
			// Clear disposes the old items through the old provider before it is replaced.
			Clear();
			ResetPositionsToTop();

			_provider = provider;
			CalculateRemainingItemSize();
			RefreshAllItemPositionsAndData();
		}

		/// <summary>
		/// Re-reads item data without moving the list, for when the provider's data changes.
		/// </summary>
		public void ForceRefresh()
		{
			ClearAllCachedItems();
			RefreshAllItemPositionsAndData();
		}

		public void Clear()
		{
			ClearAllCachedItems();
			_provider = null;
		}

		public void SnapToTop()
		{
			ResetPositionsToTop();
			RefreshAllItemPositionsAndData();
		}

		/// <summary>
		/// Jumps to position.
		/// </summary>
		/// <param name="progress01">Normalized position [0-1] to scroll to</param>
		public void ScrollTo(float progress01)
		{
			// progress01 is clamped; for example, with a range of 900, 0.5 scrolls to 450 and 1.5
			// to 900.
			float maxListRange = CalculateMaxListRange();
			float targetDragPosition = Mathf.Clamp(maxListRange * progress01, 0, maxListRange);
			_virtualListPosition = targetDragPosition;
			_firstVisibleItemOffset = _virtualListPosition % TotalItemScrollAxisSize;
			RefreshAllItemPositionsAndData();
		}

		#endregion
		#region Event delegation methods

		public void OnPointerDown(PointerEventData eventData)
		{
			// Stop any scrolling currently, in case we press again during that task
			bool isScrolling = (_lastDragVelocity != 0f);
			// A press stops inertia straight away; a press that interrupts a scroll does not count
			// as the start of a tap.
			_lastDragVelocity = 0f;
			_lastPointerDownInstanceId = null;

			// Don't invoke click events if the list is scrolling or dragging
			if (isScrolling) 
			{
				return;
			}

			// Get clicked object:
			PropagateEvent<IDynamicListItem>(eventData.pointerCurrentRaycast.gameObject, OnListItemPointerDown);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// Don't invoke click events if the list is scrolling or dragging
			if (_lastDragVelocity != 0f)
			{
				// Delta is still nonzero if the pointer moved or inertia is running, so a drag
				// that ends does not click.
				return;
			}

			// The last list item the user pressed is the one we expect the user to be in his pointer raycast now
			PropagateEvent<IDynamicListItem>(eventData.pointerCurrentRaycast.gameObject, OnListItemPointerUp);
		}

		private void OnListItemPointerDown(IDynamicListItem listItem)
		{
			_lastPointerDownInstanceId = listItem.RectTransform.GetInstanceID();
		}

		private void OnListItemPointerUp(IDynamicListItem listItem)
		{
			// A click needs both down and up on the same item instance; a recycled or different
			// item under the finger does not count.
			if (_lastPointerDownInstanceId != null && _lastPointerDownInstanceId.Value == listItem.RectTransform.GetInstanceID())
			{
				listItem.OnListItemClick();
			}
			_lastPointerDownInstanceId = null;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			_lastDragVelocity = 0f;
			_isDragging = true;
			// The drag starts from the press point, so movement before the drag threshold is
			// included in the first delta.
			_originDragPosition = eventData.pointerPressRaycast.screenPosition;
		}

		public void OnDrag(PointerEventData eventData)
		{
			_isDragging = true;
			Vector2 currentDragPosition = eventData.position;
			float currentVerticalDragDelta = GetScrollAxisOffset(currentDragPosition) - GetScrollAxisOffset(_originDragPosition);
			_originDragPosition = currentDragPosition;

			HandleDragging(currentVerticalDragDelta * ScrollSortDirection);
		}
			
		public void OnEndDrag(PointerEventData eventData)
		{
			_isDragging = false;
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Gets the scroll axis offset.
		/// </summary>
		/// <returns>The scroll axis offset.</returns>
		/// <param name="offsetVector">Offset vector.</param>
		private float GetScrollAxisOffset(Vector2 offsetVector)
		{
			switch (_scrollAxis)
			{
			case ScrollAxisType.Horizontal:
				return offsetVector.x;

			case ScrollAxisType.Vertical:
				return offsetVector.y;

			default:
				throw new Exception("Invalid scroll axis type");
			}
		}

		/// <summary>
		/// Gets the scroll axis offset.
		/// </summary>
		/// <returns>The scroll axis offset.</returns>
		/// <param name="rect">rect.</param>
		private float GetScrollAxisOffset(Rect rect)
		{
			return GetScrollAxisOffset(new Vector2(rect.width, rect.height));
		}

		/// <summary>
		/// Gets the scroll axis vector.
		/// </summary>
		/// <returns>The scroll axis vector.</returns>
		/// <param name="offset">Offset along the scroll axis.</param>
		private Vector2 GetScrollAxisVector(float offset)
		{
			switch (_scrollAxis)
			{
			case ScrollAxisType.Horizontal:
				return new Vector2(offset, 0);

			case ScrollAxisType.Vertical:
				return new Vector2(0, offset);

			default:
				throw new Exception("Invalid scroll axis type");
			}
		}

		/// <summary>
		/// Gets any component in a transforms tree by recursive lookup through the tree
		/// up until the transform of the GameObject this script lies on
		/// </summary>
		/// <returns>The event receiving object.</returns>
		/// <param name="deepChild">Deep child.</param>
		private void PropagateEvent<K>(GameObject deepChild, Action<K> action)
		{
			if (deepChild == null)
			{
				return;
			}

			Transform rootItem = deepChild.transform;

			while (rootItem != null)
			{
				// The walk stops at this list or the scene root, so parents above the list never
				// get the event; the list's own components are not checked.
				if (rootItem.parent == null || rootItem == transform)
				{
					return;
				}

				K component = rootItem.GetComponent<K>();
				if (component != null)
				{
					action(component);
				}

				rootItem = rootItem.parent;
			}
		}

		private void ResetPositionsToTop()
		{
			_virtualListPosition = 0f;
			_firstVisibleItemOffset = 0f;
			_lastDragVelocity = 0f;
		}

		private float CalculateMaxListRange()
		{
			if (_provider == null)
			{
				return 0f;
			}

			// Count minus min-visible items, in item steps; for example, 20 items of step 110 with
			// 3 minimum and no remainder gives 1870.
			return Mathf.Max(0, (_provider.Count * TotalItemScrollAxisSize) - (_minConcurrentItems * TotalItemScrollAxisSize) + _remainingItemSize);
		}

		private void CalculateRemainingItemSize()
		{
			if (_showHalfItemsAtMax)
			{
				// Uses the rect size along the scroll axis.
				_remainingItemSize = TotalItemScrollAxisSize - (GetScrollAxisOffset(CachedRectTransform.rect) % TotalItemScrollAxisSize);
			}
			else
			{
				_remainingItemSize = 0;
			}
		}

		private void UpdateHandleInertia()
		{
			if (_inertia && IsScrolling)
			{
				// Slows the speed by a set amount per second, keeps its sign and caps it at the
				// maximum; once it hits 0, IsScrolling ends.
				_lastDragVelocity = Mathf.Clamp(Mathf.Abs(_lastDragVelocity) - _inertiaDecceleration * Time.deltaTime, 0f, _maxIneriaVelocity) * Mathf.Sign(_lastDragVelocity);
				HandleDragging(_lastDragVelocity);
			}
		}

		private void UpdateHandleElasticity()
		{
			// A share of the overshoot is pulled back each frame; it is capped at 1 so a long
			// frame never jumps past the edge.
			float elasticForce = Mathf.Min(Time.deltaTime * _elasticForce, 1f);

			// If the edge range reached a full step, the clamped offsets would cross an item
			// boundary, so it is cut to step - 1.
			if (_elasticEdgeRange >= TotalItemScrollAxisSize)
			{
				JalsaVio.Log("BaseDynamicScrollList: Elastic Edge Range cannot be bigger than item height.", LogLevelType.Error);
				_elasticEdgeRange = Mathf.Max(0, TotalItemScrollAxisSize - 1);
			}

			if (_virtualListPosition < 0)
			{
				HandleDragging(-_virtualListPosition * elasticForce);
			}
			else
			{
				float maxRange = CalculateMaxListRange();
				if (_virtualListPosition > maxRange)
				{
					float forceDistance = maxRange - _virtualListPosition;
					HandleDragging(forceDistance * elasticForce);
				}
			}

			// The pull-back also goes through HandleDragging, which sets velocity; it is reset
			// here so elasticity does not become inertia.
			_lastDragVelocity = 0f;
		}

		// Simple method that grows and shrinks our list and its subitems according to surface size
		private void UpdateTrackListHeight()
		{
			if (_autoCalculateSize == false)
			{
				return;
			}

			// One extra item is added so a partly visible item at each end is counted.
			float projectedVerticalHeight = GetScrollAxisOffset(CachedRectTransform.rect) + ItemScrollAxisSize;
			if (projectedVerticalHeight != _lastListHeight)
			{
				// get max number of rows that can fit in list pane height:
				_maxConcurrentItems = 1 + Mathf.RoundToInt(projectedVerticalHeight / TotalItemScrollAxisSize); // at least one more than the max number of items so that the user still won't see "blank" space at the bottom if he fast scrolls to the end

				// get min number of rows that need to appear in the list when scrolling to the end of the list's range
				// if we're showing half items, it's best if that's the minimum we show, because the user will expect the last item to be cut off
				// otherwise, we need the items to fill the pane and therefore we show the minimum amount of items that will fit into the pane
				float minItemsToFillTheList = projectedVerticalHeight / TotalItemScrollAxisSize;
				if (_showHalfItemsAtMax)
				{
					_minConcurrentItems = (int)Math.Ceiling (minItemsToFillTheList) - 1;
				}
				else
				{
					_minConcurrentItems = (int)Math.Floor (minItemsToFillTheList) - 1;
				}
					
				// If we added a half item, and it's not needed in terms of max concurrent items, increase concurrent items to display the entirety of the
				// remianing item
				CalculateRemainingItemSize();

				_lastListHeight = projectedVerticalHeight;
				// Item counts have changed, so items are placed again at once rather than on the
				// next drag.
				RefreshAllItemPositionsAndData();
			}
		}

		void Update()
		{
			if (_provider == null)
			{
				return;
			}

			// Update/Re-calc max row/item range
			UpdateTrackListHeight();

			// do Inertial & Out-Of-Bounds processing only if the list is not currently beign dragged by user
			if (_isDragging)
			{
				return;
			}

			UpdateHandleInertia();
			// Elasticity runs only once inertia has stopped, so an overshoot settles before it
			// springs back.
			if (IsScrolling)
			{
				return;
			}

			UpdateHandleElasticity();
		}

		/// <summary>
		/// Handles dragging + refreshes the relevant content according to the dragging distance
		/// </summary>
		/// <param name="currentVerticalDragDelta">Current vertical drag delta.</param>
		private void HandleDragging(float currentVerticalDragDelta)
		{
			// get max scroll distance for the given item provider
			float maxRange = CalculateMaxListRange();

			// save current velocity (dragging distance) for inertia and elasticity purposes
			_lastDragVelocity = currentVerticalDragDelta;

			// add the current velocity to the dragging distance you've gone over up until now.
			_virtualListPosition += currentVerticalDragDelta;

			// if the position stays within the elastic range, just calculate the remainder position as usual.
			// this will allow you to "push back" against the elastic edge, but if the change in position is moved past the elastic range, it will be caught
			// in the next statements and limit the list's position to that edge.
			bool isOutOfBounds = _virtualListPosition < 0 || _virtualListPosition > maxRange;
			// Out of bounds, the offset follows the raw position, so the C# % keeps the sign and
			// negative offsets move items past the top edge.
			if (isOutOfBounds)
			{
				_firstVisibleItemOffset = _virtualListPosition % TotalItemScrollAxisSize;
			}
			else
			{
				// In bounds, the offset is wrapped into [0, step); for example, with step 110, an
				// offset of 5 and delta -20 gives (110 + (-15)) % 110 = 95.
				_firstVisibleItemOffset = ((TotalItemScrollAxisSize + ((_firstVisibleItemOffset + currentVerticalDragDelta) % TotalItemScrollAxisSize)) % TotalItemScrollAxisSize );
			}

			// if the total list position has gone over the elastic edge range, limit it by zeroing the position and offset
			if (_virtualListPosition < -_elasticEdgeRange)
			{
				_virtualListPosition = -_elasticEdgeRange;
				_firstVisibleItemOffset = -_elasticEdgeRange;
				_lastDragVelocity = 0f;
			}
			else if (_virtualListPosition > (maxRange + _elasticEdgeRange))
			{
				_virtualListPosition = maxRange + _elasticEdgeRange;
				_firstVisibleItemOffset = (maxRange + _elasticEdgeRange) % TotalItemScrollAxisSize;
				_lastDragVelocity = 0f;
			}

			// refresh list item graphics
			RefreshAllItemPositionsAndData();
		}

		private void ClearAllCachedItems()
		{
			foreach (T item in _listItemCacheByDataIndex.Values)
			{
				_provider.DisposeItem(item);
			}
			_listItemCacheByDataIndex.Clear();
		}

		private void RefreshAllItemPositionsAndData()
		{
			if (_provider == null)
			{
				return;
			}

			// re-calculate by dividing the current delta with the width/height of a single item and removing the floating point.
			int lastFirstVisibleItemDataIndex = _firstVisibleItemDataIndex;
			// The cast truncates toward zero, so small negative positions still map to item 0.
			_firstVisibleItemDataIndex = (int)(_virtualListPosition / TotalItemScrollAxisSize);

			int dataCount = _provider.Count;
			float currentOffsetFromTopOfList = _firstVisibleItemOffset * ScrollSortDirection;

			// Limits the count by the items left after the first one, the pool size and the total;
			// empty data gives 0 and removes everything.
			int visibleItemCount = Mathf.Min(new [] {dataCount - _firstVisibleItemDataIndex, _maxConcurrentItems, dataCount});
			int lastVisibleItemIndex = _firstVisibleItemDataIndex + visibleItemCount - 1;
				
			// Dispose any list items that are no longer needed
			for (int dynamicItemIndex = 0; dynamicItemIndex < _maxConcurrentItems; dynamicItemIndex++)
			{
				int itemIndex = lastFirstVisibleItemDataIndex + dynamicItemIndex;
				bool isCellVisible = (itemIndex >= _firstVisibleItemDataIndex && itemIndex <= lastVisibleItemIndex);
				if (isCellVisible)
				{
					continue;
				}

				T cachedListItem;
				if (_listItemCacheByDataIndex.TryGetValue(itemIndex, out cachedListItem))
				{
					_provider.DisposeItem(cachedListItem);
					_listItemCacheByDataIndex.Remove(itemIndex);
				}
			}
				
			// Display currently visible cells
			for (int currentVisibleRowIndex = 0; currentVisibleRowIndex < visibleItemCount; currentVisibleRowIndex++)
			{
				int currentVisibleRowDataIndex = _firstVisibleItemDataIndex + currentVisibleRowIndex;

				T listItem;
				if (_listItemCacheByDataIndex.TryGetValue(currentVisibleRowDataIndex, out listItem) == false)
				{
					listItem = _provider.CreateItem(currentVisibleRowDataIndex);
					listItem.RectTransform.SetParent(CachedRectTransform, false);
					// The cache is keyed by data index, so an item that stays in view keeps its
					// instance and only moves.
					_listItemCacheByDataIndex[currentVisibleRowDataIndex] = listItem;
				}
										
				// Set row position
				Vector2 listItemPosition = GetScrollAxisVector(currentOffsetFromTopOfList) + _zeroItemPositionOffset;
				listItem.RectTransform.anchoredPosition = listItemPosition;

				// Move to next cell position
				currentOffsetFromTopOfList -= TotalItemScrollAxisSize * ScrollSortDirection;
			}
		}

		#endregion
	}
}
