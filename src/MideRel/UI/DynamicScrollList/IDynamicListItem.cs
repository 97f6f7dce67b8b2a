using UnityEngine;

namespace MideRel.UI.DynamicScrollList
{
	/// <summary>
	/// A row of a dynamic scroll list: the list positions its RectTransform and forwards clicks.
	/// </summary>
	public interface IDynamicListItem
	{
		RectTransform RectTransform { get; }
		void OnListItemClick();
	}
}
