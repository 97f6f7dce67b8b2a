/*
 * Order of a sort: ascending or descending.
 */
namespace MideRel.UI
{
	public enum SortDirectionType
	{
		Ascending,
		Descending
	}
}
