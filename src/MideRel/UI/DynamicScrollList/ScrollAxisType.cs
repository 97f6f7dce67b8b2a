/*
 * Direction in which a dynamic scroll list lays out its rows.
 */
namespace MideRel.UI.DynamicScrollList
{
	public enum ScrollAxisType
	{
		Horizontal,
		Vertical
	}
}
