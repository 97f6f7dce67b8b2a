using UnityEngine;

namespace BoardKings.Utils.GUI
{
	/// <summary>
	/// The base class for our scrolling menu content controllers.
	/// </summary>
	public class BaseScrollContentController : MonoBehaviour
	{
		/// <summary>
		/// Thin base that forwards snapping and interactivity calls to the ScrollSnapper;
		/// subclasses may override them.
		/// </summary>
		[SerializeField] protected ScrollSnapper _scrollSnapper;

		[SerializeField] protected GameObject _genericItem;
		[SerializeField] protected Transform _itemRoot;

		public Transform SnappingCenter
		{
			get { return _scrollSnapper.SnappingCenter; }
		}

		public virtual void SnapToIndex(int itemIndex)
		{
			_scrollSnapper.SnapToItemIndex(itemIndex);
		}

		public virtual void ForceItemToCenter(int itemIndex)
		{
			_scrollSnapper.ForceItemToCenter(itemIndex);
		}

		/// <summary>
		/// Sets if user can interact with the scroll or not.
		/// </summary>
		/// <param name="isInterctable">If set to <c>false</c> then we cannot scroll the menu at all.</param>
		public virtual void SetScrollIntractability(bool isInterctable)
		{
			_scrollSnapper.SetScrollActiveState(isInterctable);
		}
	}
}
