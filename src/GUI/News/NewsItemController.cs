/*
 * Fills one news row with the poster's name and picture, the info and time-ago texts, an icon
 * background color chosen by news type, and the single icon image whose sprite matches the
 * resource provider's icon for this item. Reset clears the name, the picture and both texts.
 */
using System.Linq;
using BoardKings.GUI.Base;
using BoardKings.News;
using BoardKings.Player.Profile;
using DataObjects.Player.Data.News;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.News
{ 
    public class NewsItemController : BasePlayerUIView
    {

        [SerializeField] private Text _infoFieldLabel;
        [SerializeField] private Text _timeAgoLabel;
        [SerializeField] private Image[] _iconImages;
        [SerializeField] private Image _iconBackgroundImage;
        [SerializeField] private NewsResourceProvider _newsResourceProvider;

        public void SetupNewsView(BaseNewsItem news, IProfilePictureProvider profilePictureProvider)
        {
            SetupNameAndProfilePicture(news.ByWhom, profilePictureProvider);
            _infoFieldLabel.text = news.GetInfoText();
            _timeAgoLabel.text = news.GetTimeAgoText();
            _iconBackgroundImage.color = _newsResourceProvider.GetColor(news.GetType());

            foreach (Image iconItem in _iconImages)
            {
                iconItem.gameObject.SetActive(false);
            }

            Sprite sprite = _newsResourceProvider.GetIcon(news);
            // One of the icon images must already hold exactly this sprite; otherwise First
            // throws.
            _iconImages.First(image => image.sprite == sprite).gameObject.SetActive(true);
        }

        public void Reset()
        {
            // Icon visibility and background color are left unchanged here; the next setup
            // overwrites them.
            ResetNameAndProfilePicture();
            _infoFieldLabel.text = string.Empty;
            _timeAgoLabel.text = string.Empty;
        }

    }
}
