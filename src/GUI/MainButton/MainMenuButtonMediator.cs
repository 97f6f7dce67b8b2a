/*
 * Connects the main menu button to the rest of the GUI. A click is rebroadcast with the button's
 * active state, side panel content changes are mapped to MainMenu, Close or Back states and played
 * as transitions, and live news show and hide signals switch the button's live news layer
 * animation.
 */
using System.Linq;
using BoardKings.GUI.LiveNewsPanel.Signals;
using BoardKings.GUI.MainButton.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.Logs;
using BoardKings.News;
using BoardKings.Utils.StrangeIOC;
using DataObjects.Player.Data.News;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.GUI.MainButton
{
	public class MainMenuButtonMediator : BaseMediator<MainMenuButtonView>
	{
		public MainMenuButtonMediator() {}

		[Inject]
		public IBKLoggingService BKLoggingService { get; set; }

		private IJellyLogger Logger
		{
			get { return BKLoggingService.GetLogger(GetType().Name); }
		}

		public override void OnRegister()
		{
			MediatedView.OnClicked.AddListener(()=> {
				Logger.Log("VIEW ON CLICKED");
				GetSignal<MainMenuButtonClickedSignal>().Dispatch(MediatedView.ActiveState);
			});

			AddListener<SidePanelContentWillChangeSignal, SidePanelContentType, SidePanelContentType>(
				HandleSidePanelContentChange);

			AddListener<LiveNewsWillShowSignal, BaseNewsItem>(MediatedView.AnimateToLiveNews);
			AddListener<LiveNewsWillHideSignal>(MediatedView.AnimateFromLiveNews);
		}

		/// <summary>
		/// Content opened from an empty side panel; later content equal to it maps to Close,
		/// anything else to Back.
		/// </summary>
		private SidePanelContentType _sidePanelRootContent = SidePanelContentType.None;
		private void HandleSidePanelContentChange(SidePanelContentType from, SidePanelContentType to)
		{
			if(from == SidePanelContentType.None)
			{
				_sidePanelRootContent = to;
			}

			var fromState = ContentToState(from);
			var toState = ContentToState(to);
			MediatedView.BaseState = toState;
			Logger.Log("SIDE PANEL CONTENT CHANGE CALLBACK");
			MediatedView.PlayTransition(fromState, toState);
		}

		/// <summary>
		/// Example: None to A stores root A and maps MainMenu to Close (MenuToX); A to B maps Close
		/// to Back (XToBack); B to None maps Back to MainMenu (BackToMenu).
		/// </summary>
		public MainMenuButtonStateType ContentToState(SidePanelContentType sidePanelContent)
		{
			if(sidePanelContent == SidePanelContentType.None)
			{
				return MainMenuButtonStateType.MainMenu;
			}
			return sidePanelContent == _sidePanelRootContent ? MainMenuButtonStateType.Close : MainMenuButtonStateType.Back;
		}
	}
}
