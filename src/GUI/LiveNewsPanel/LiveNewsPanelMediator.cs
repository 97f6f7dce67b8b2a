/*
 * Drives the live news banner: when sorted news arrives outside login and no banner is showing, it
 * takes the model's latest item, announces it, fills the view and plays the show animation. The
 * view's hide signals are rebroadcast as app-wide will-hide and did-hide signals. A main menu
 * button click, or a main menu icon click whose content is not in the side panel, starts the hide
 * animation, and after did-hide the panel object is deactivated again.
 */
using BoardKings.GUI.LiveNewsPanel.Signals;
using BoardKings.GUI.MainButton;
using BoardKings.GUI.MainButton.Signals;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.GUI.News.Signals;
using BoardKings.Logs;
using BoardKings.News;
using BoardKings.Player.Profile;
using BoardKings.Utils.StrangeIOC;
using DataObjects.Player.Data.News;
using MideRel.Logs;

namespace BoardKings.GUI.LiveNewsPanel
{
	public class LiveNewsPanelMediator : BaseMediator<LiveNewsPanelView>
	{
		public LiveNewsPanelMediator() {}

		[Inject]
		public INewsNotificationsModel NewsNotificationsModel { get; private set; }

		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; set; }

		private IJellyLogger Logger
		{
			get { return BKLoggingService.GetLogger(GetType().Name); }
		}

		public override void OnRegister()
		{
			base.OnRegister();
			AddListener<NewsSortedSignal, bool>(HandleIncomingNews);
			MediatedView.WillHide.AddListener(GetSignal<LiveNewsWillHideSignal>().Dispatch);
			MediatedView.DidHide.AddListener(() =>
			{
				GetSignal<LiveNewsDidHideSignal>().Dispatch();
				MediatedView.ActivateNewsPanel(false);
			});
			AddListener<MainMenuButtonClickedSignal, MainMenuButtonStateType>(mainButtonState=> {
				Logger.Log("MAIN MENU BUTTON CLICKED LISTENER CALLED", LogLevelType.Log);
				MediatedView.PlayHideAnimation();
			});
			AddListener<MainMenuIconClickedSignal, bool>(isContentInSidePanel=> {
				Logger.Log("MAIN MENU ICON CLICKED CALLED", LogLevelType.Log);
				if(!isContentInSidePanel)
				{
					Logger.Log("MAIN MENU ICON CLICKED HIDING LIVE NEWS PANEL", LogLevelType.Log);
					MediatedView.PlayHideAnimation();
				}
			});
		}

		/// <summary>
		/// Skips when a banner is already visible or the news came with login. WillShow is
		/// dispatched before the view is filled so listeners such as the main button can switch
		/// state, and the panel is activated before Show plays because the view's Start leaves it
		/// inactive.
		/// </summary>
		private void HandleIncomingNews(bool newsFromLogin)
		{
			if(MediatedView.IsLiveNewsVisible || newsFromLogin)
			{
				return;
			}

			BaseNewsItem newsItem = NewsNotificationsModel.GetLastNewsItem();
			GetSignal<LiveNewsWillShowSignal>().Dispatch(newsItem);
			SyncView(newsItem);

			MediatedView.ActivateNewsPanel(true);
			MediatedView.PlayShowAnimation();
		}

		private void SyncView(BaseNewsItem newsItem)
		{
			var iconColor = MediatedView.ResourceProvider.GetColor(newsItem.GetType());
			var icon = MediatedView.ResourceProvider.GetIcon(newsItem);

			MediatedView.SetText(newsItem.ByWhom.Name, iconColor, newsItem.GetInfoText());
			MediatedView.SetIcon(icon);
			MediatedView.SetIconBackground(iconColor);
			// The default avatar appears at once; the loader for the author's profile can later
			// push the real picture through SetAvatar.
			MediatedView.SetAvatar(ProfilePictureProvider.DefaultAvatar);
			ProfilePictureProvider.GetProfilePictureLoader(newsItem.ByWhom).UpdateSprite = MediatedView.SetAvatar;
		}
	}
}
