/*
 * Connects the news side panel to its signals and to the news model. A sort signal reloads the
 * view from the model's item list. Showing the panel records the unscaled start time, refreshes
 * the time-ago labels and plays a sound. When the side panel switches away from news, the whole
 * seconds it stayed open are sent on SaveLatestNewsTimeSignal. Listeners added in OnRegister are
 * removed in OnRemove.
 */
namespace BoardKings.GUI.News
{
	using GUI.SidePanel;
	using GUI.SidePanel.Signals;
	using Player.Profile;
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using BoardKings.News;
	using BoardKings.GUI.News.Signals;
	using BoardKings.Audio.SFX;
	using global::Utils.GUI;

	public class NewsPanelMediator : Mediator
	{
		[Inject]
		public NewsPanelView MediatedView { get; set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; private set; }
		
		[Inject]
		public INewsNotificationsModel NewsNotificationsModel { get; private set; }
		
		[Inject]
		public ICanvasScreenManager CanvasScreenManager { get; private set; }
		
		[Inject]
		public NewsSortedSignal NewsSortedSignal { get; private set; }

		[Inject]
		public ShowNewsPanelSignal ShowNewsPanelSignal { get; private set; }

		[Inject]
		public SidePanelContentWillChangeSignal SidePanelContentWillChangeSignal { get; private set; }

		[Inject]
		public SaveLatestNewsTimeSignal SaveLatestNewsTimeSignal { get; private set; }
		
		/// <summary>
		/// Read from unscaled time, so a changed time scale does not stretch or shrink the measured
		/// viewing time.
		/// </summary>
		private float _startShowTime;
		
		public override void OnRegister()
		{
			base.OnRegister();

			ShowNewsPanelSignal.AddListener(ShowPanel);
			NewsSortedSignal.AddListener(LoadNewsItems);
			SidePanelContentWillChangeSignal.AddListener(SidePanelChange);
			MediatedView.AdjustUIToScreenSize(CanvasScreenManager);				
		}

		private void SidePanelChange(SidePanelContentType fromPanel, SidePanelContentType toPanel)
		{
			if (fromPanel == SidePanelContentType.News && toPanel != SidePanelContentType.News)
			{
				// Only a move off News counts, not News to News. Example: shown at 12.4 and left
				// at 47.9 sends (int)35.5 = 35.
				SaveLatestNewsTimeSignal.Dispatch((int)(Time.unscaledTime - _startShowTime));
			}
		}

		private void ShowPanel()
		{
			_startShowTime = Time.unscaledTime;

			UpdateNewsTimeAgo();
			SFXManager.Play("OpenPopup");
		}

		private void LoadNewsItems(bool isLoginNews)
		{			
			MediatedView.LoadNews(NewsNotificationsModel.ItemsList, ProfilePictureProvider);
		}

		private void UpdateNewsTimeAgo()
		{
			MediatedView.UpdateNewsSecondsAgo();
		}

		public override void OnRemove()
		{
			ShowNewsPanelSignal.RemoveListener(ShowPanel);
			NewsSortedSignal.RemoveListener(LoadNewsItems);
			SidePanelContentWillChangeSignal.RemoveListener(SidePanelChange);
			base.OnRemove();
		}
	}
}
