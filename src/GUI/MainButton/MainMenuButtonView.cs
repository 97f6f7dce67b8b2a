/*
 * Animates the main menu button between MainMenu, Close and Back on the base layer and into or out
 * of live news on layer 1, and exposes which state a click reports.
 */
using System.Collections.Generic;
using BoardKings.Logs;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.MainButton
{
	public class MainMenuButtonView : View
	{
		private const string STATE_BUTTON_MENU_TO_X = "MenuToX";
		private const string STATE_BUTTON_X_TO_BACK = "XToBack";
		private const string STATE_BUTTON_X_TO_MENU = "XToMenu";
		private const string STATE_BUTTON_BACK_TO_MENU = "BackToMenu";
		private const string STATE_BUTTON_BACK_TO_X = "BackToX";

		private static readonly int ToLiveNewsState = Animator.StringToHash("ToLiveNews");
		private static readonly int FromLiveNewsState = Animator.StringToHash("FromLiveNews");

		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private Button _button;
		public readonly Signal OnClicked = new Signal();

		[Inject]
		public IBKLoggingService BKLoggingService { get; set; }

		private IJellyLogger Logger
		{
			get { return BKLoggingService.GetLogger(GetType().Name); }
		}

		/// <summary>
		/// Reports LiveNews while the live news animation is active, otherwise the base state set
		/// by the mediator.
		/// </summary>
		public MainMenuButtonStateType ActiveState
		{
			get { return IsPlayingLiveNews ? MainMenuButtonStateType.LiveNews : BaseState; }
		}

		public MainMenuButtonStateType BaseState { get; set; }

		public bool IsPlayingLiveNews { get; private set; }
		private static readonly Dictionary<MainMenuButtonStateType, int> PreNewsStateMap = new Dictionary<MainMenuButtonStateType, int>
		{
			{MainMenuButtonStateType.Back, 3},
			{MainMenuButtonStateType.Close, 2},
			{MainMenuButtonStateType.MainMenu, 1},
		};

		public bool IsClickEnabled
		{
			get { return _button.interactable; }
			set { _button.interactable = value; }
		}

		public void PlayTransition(MainMenuButtonStateType fromState, MainMenuButtonStateType toState)
		{
			var stateName = GetFromToAnimationStateName(fromState, toState);
			Logger.Log("PLAY TRANSITION");
			if(!string.IsNullOrEmpty(stateName))
			{
				_animator.Play(stateName);
			}
		}

		/// <summary>
		/// Looks up the named transition; pairs missing from the table, such as equal states or any
		/// pair involving LiveNews, throw KeyNotFoundException, which is caught and yields null so
		/// PlayTransition plays nothing.
		/// </summary>
		private string GetFromToAnimationStateName(MainMenuButtonStateType fromState, MainMenuButtonStateType toState)
		{
			var fromTo = new Dictionary<MainMenuButtonStateType, Dictionary<MainMenuButtonStateType,string>>()
			{
				{
					MainMenuButtonStateType.MainMenu, new Dictionary<MainMenuButtonStateType, string>()
					{
						{MainMenuButtonStateType.Close, STATE_BUTTON_MENU_TO_X},
					}
				},
				{
					MainMenuButtonStateType.Close, new Dictionary<MainMenuButtonStateType, string>()
					{
						{MainMenuButtonStateType.MainMenu, STATE_BUTTON_X_TO_MENU},
						{MainMenuButtonStateType.Back, STATE_BUTTON_X_TO_BACK},
					}
				},
				{
					MainMenuButtonStateType.Back, new Dictionary<MainMenuButtonStateType, string>()
					{
						{MainMenuButtonStateType.MainMenu, STATE_BUTTON_BACK_TO_MENU},
						{MainMenuButtonStateType.Close, STATE_BUTTON_BACK_TO_X},
					}
				},
			};
			string animationStateName = null;
			try
			{
				animationStateName = fromTo[fromState][toState];
			}
			catch(KeyNotFoundException) { }

			return animationStateName;
		}

		public void AnimateToLiveNews(DataObjects.Player.Data.News.BaseNewsItem baseNewsItem)
		{
			// Set before playing so a click during the show already reports LiveNews.
			IsPlayingLiveNews = true;
			_animator.Play(ToLiveNewsState, 1);
			Logger.Log("ANIMATE TO LIVE NEWS");
		}

		public void AnimateFromLiveNews()
		{
			var animState = _animator.GetBehaviour<BasicAnimationState>();
			// The flag clears only on the next exit the behaviour signals after this call, so
			// ActiveState stays LiveNews until the animator leaves a state.
			animState.ExitSignal.AddOnce((animator, state, layer) => {
				IsPlayingLiveNews = false;
			});

			Logger.Log("ANIMATE TO LIVE NEWS");
			_animator.Play(FromLiveNewsState, 1);
		}

		/// <summary>
		/// Dispatches OnClicked, which the mediator turns into MainMenuButtonClickedSignal.
		/// </summary>
		public void OnClick()
		{
			OnClicked.Dispatch();
		}
	}
}
