/*
 * Holds up to _maxNewsItems news entries and shows them in a dynamic scroll list. LoadNews merges,
 * sorts and trims the entries. Both LoadNews and UpdateNewsSecondsAgo then rebuild the list
 * through a fresh NewsListProvider, whose CreateItem runs each row's Setup again and so refreshes
 * its time-ago text.
 */
namespace BoardKings.GUI.News
{
	using System.Collections.Generic;
	using System.Linq;
	using BoardKings.GUI.News.NewsList;
	using BoardKings.Player.Profile;
	using DataObjects.Player.Data.News;
	using strange.extensions.mediation.impl;
	using UnityEngine;
    using global::Utils.GUI;

	public class NewsPanelView : View, IScreenUIAdjustable
	{
		[SerializeField]
		private NewsListItem _newsItemPrefab;

		[SerializeField]
		private int _maxNewsItems = 30;

		[Tooltip("The height / spacing between items (in a vertical list)")]
		[SerializeField]
		private float _itemHeight = 30;
        
		[SerializeField]
		private NewsScrollList _newsList;

        [SerializeField]
        private RectTransform _uiContainerRect;

		/// <summary>
		/// Kept from the last LoadNews so that UpdateNewsSecondsAgo can rebuild the rows; before
		/// any load it is null.
		/// </summary>
		private IProfilePictureProvider _profilePictureProvider;
		private List<BaseNewsItem> _currentNews = new List<BaseNewsItem>();

		public void LoadNews(List<BaseNewsItem> newsList, IProfilePictureProvider profilePictureProvider)
		{
			_profilePictureProvider = profilePictureProvider;

			// New items are appended to what is already held; an entry already in the list is
			// not added again if it comes in a second time.
			_currentNews.AddRange(newsList.Where(x => !_currentNews.Contains(x)).ToList());
			// Ascending SecondsAgo puts the newest first, so the trim below keeps the newest
			// entries; with 35 entries and a limit of 30, the 5 oldest are dropped.
			_currentNews = _currentNews.OrderBy(x => x.SecondsAgo).ToList();
			
			if (_currentNews.Count > _maxNewsItems)
			{
				_currentNews = _currentNews.Take(_maxNewsItems).ToList();
			}
			
			SyncNewsItemControllersToNews(_currentNews);
		}

		public void UpdateNewsSecondsAgo()
		{
			SyncNewsItemControllersToNews(_currentNews);
		}
		
		private void SyncNewsItemControllersToNews(List<BaseNewsItem> newsList)
		{
			NewsListProvider listProvider = new NewsListProvider(_newsItemPrefab.gameObject,
				newsList, _profilePictureProvider, _itemHeight);

			_newsList.Setup(listProvider);
		}

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            _uiContainerRect.offsetMax = new Vector2(_uiContainerRect.offsetMax.x, canvasScreenManager.TopPadding);
        }
	}
}
