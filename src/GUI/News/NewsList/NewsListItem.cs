/*
 * Fills a pooled news row from a BaseNewsItem and clears it again for reuse. Setup sets the
 * author's name and picture and the info and time-ago texts. It tints the icon background by the
 * news item's runtime type and turns on only the icon image whose sprite matches the one the
 * provider returns.
 */
namespace BoardKings.GUI.News.NewsList
{	
	using System.Linq;
	using GUI.Base;
	using GUI.Popup;
	using DataObjects.Player.Data.News;
	using Player.Profile;
	using UnityEngine;
	using UnityEngine.UI;
    using Utils;
    using MideRel.Extensions;

	/// <summary>
	/// Represents a UI News List item
	/// </summary>
	public class NewsListItem : BasePlayerUIView, MideRel.UI.DynamicScrollList.IDynamicListItem
	{
		[SerializeField]
		private Text _infoFieldLabel;

		[SerializeField]
		private Text _timeAgoLabel;

		[SerializeField]
		private Image[] _iconImages;

		[SerializeField]
		private Image _iconBackgroundImage;

		[SerializeField]
		private BoardKings.News.NewsResourceProvider _newsResourceProvider;

			
		#region IDynamicListItem

		public RectTransform RectTransform
		{
			get
			{
				return CachedRectTransform;
			}
		}

		#endregion		

		public void Setup(BaseNewsItem news, IProfilePictureProvider profilePictureProvider)
		{
			this.SetupNameAndProfilePicture(news.ByWhom, profilePictureProvider);
			_infoFieldLabel.text = news.GetInfoText();
			_timeAgoLabel.text = news.GetTimeAgoText();

			_iconBackgroundImage.color = _newsResourceProvider.GetColor(news.GetType());
			foreach (Image image in _iconImages)
			{
				image.gameObject.SetActive(false);
			}
			Sprite sprite = _newsResourceProvider.GetIcon(news);
			// First throws when no image already holds the returned sprite, so every icon the
			// provider can return must be assigned to one of _iconImages.
			_iconImages.First(image => image.sprite == sprite).gameObject.SetActive(true);
		}

		public void OnListItemClick()
		{
		}

		public void Reset()
		{
			ResetNameAndProfilePicture();
			_infoFieldLabel.text = string.Empty;
			_timeAgoLabel.text = string.Empty;
		}
	}
}
