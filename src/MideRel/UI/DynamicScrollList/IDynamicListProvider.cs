namespace MideRel.UI.DynamicScrollList
{
	/// <summary>
	/// Supplies the rows of a dynamic scroll list: their size, count, and a row built for a data
	/// index (DisposeItem takes back rows that scroll out of view).
	/// </summary>
	public interface IDynamicListProvider<T> where T : IDynamicListItem
	{
		float ItemWidth { get; }
		float ItemHeight { get; }
		int Count { get; }
		T CreateItem(int index);
		void DisposeItem(T item);
	}
}
