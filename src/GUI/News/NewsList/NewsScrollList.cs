namespace BoardKings.GUI.News.NewsList 
{
	using MideRel.UI.DynamicScrollList;

	/// <summary>
	/// News scroll list.
	/// </summary>
	public class NewsScrollList : BaseDynamicScrollList<NewsListItem>
	{
		
	}
}
