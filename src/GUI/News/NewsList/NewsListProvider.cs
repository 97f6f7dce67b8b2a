namespace BoardKings.GUI.News.NewsList
{
	using System.Collections.Generic;
	using MideRel.UI.DynamicScrollList;
	using MideRel.Extensions;
	using BoardKings.Player.Profile;
	using UnityEngine;
	using Utils;
	using DataObjects.Player.Data.News;

	/// <summary>
	/// News list provider.
	/// </summary>
	public class NewsListProvider : IDynamicListProvider<NewsListItem>
	{
		/// <summary>
		/// ItemWidth is never set here, so it stays 0.
		/// </summary>
		public float ItemHeight { get; private set; }

		public float ItemWidth { get; private set; }

		private readonly List<BaseNewsItem> _newsItems;

		private IProfilePictureProvider _profilePictureProvider;

		private GameObject _prefab;

		private FastPool _fastPool;

		/// <summary>
		/// Initializes a new instance of the <see cref="BoardKings.GUI.News.NewsList.NewsListProvider"/> class.
		/// </summary>
		/// <param name="prefab">Prefab.</param>
		/// <param name="newsItems">News items.</param>
		/// <param name="profilePictureProvider">Profile picture provider.</param>
		/// <param name="itemHeight">Item height.</param>
		public NewsListProvider(GameObject prefab, List<BaseNewsItem> newsItems,
			IProfilePictureProvider profilePictureProvider, float itemHeight)
		{
			_prefab = prefab;
			// The list is stored by reference, not copied, so later changes by the caller show up
			// in Count and CreateItem.
			_newsItems = newsItems;			
			// The pool is looked up per prefab, so several providers built for the same prefab
			// share one pool.
			_fastPool = FastPoolManager.GetPool(_prefab, true);
			_profilePictureProvider = profilePictureProvider;

		    ItemHeight = itemHeight;
		}

		#region IDynamicListProvider

		/// <summary>
		/// The pool hands back a recycled or new item, and it is filled from the news entry at
		/// dataIndex. The index must be below Count.
		/// </summary>
		public NewsListItem CreateItem(int dataIndex)
		{
			NewsListItem newsListItem = _fastPool.FastInstantiate<NewsListItem>();
            var newsItem = _newsItems[dataIndex];
            newsListItem.Setup(newsItem, _profilePictureProvider);

            return newsListItem;
		}

		/// <summary>
		/// Resets the item and returns it to the pool.
		/// </summary>
		public void DisposeItem(NewsListItem item)
		{
			item.Reset();
			// Reset must come before the item returns to the pool, so a reused item never shows
			// the old text.
			_fastPool.FastDestroy(item.RectTransform);
		}

		/// <summary>
		/// Count this instance.
		/// </summary>
		public int Count
		{
			get { return _newsItems.Count; }
		}

		#endregion
	}
}
