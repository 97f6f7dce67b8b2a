/*
 * Presents a single news banner and tracks its show and hide cycle through animator state-entry
 * callbacks. PlayShowAnimation marks the banner visible and hooks the animator's
 * BasicAnimationState. Entering Hide raises WillHide, and entering ClosedIdle unhooks, clears
 * visibility and raises DidHide. The mediator fills the text, icon, background color and avatar
 * through the setters.
 */
using System.Linq;
using BoardKings.Logs;
using BoardKings.News;
using BoardKings.Utils.Animation;
using DataObjects.Player.Data.News;
using MideRel.Logs;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.LiveNewsPanel
{
	public class LiveNewsPanelView : View
	{
		private const string TEXT_FORMAT = "<color={0}>{1}</color> {2}";

		private static readonly int AnimStateShow = Animator.StringToHash("Show");
		private static readonly int AnimStateHide = Animator.StringToHash("Hide");
		private static readonly int AnimStateOpenIdle = Animator.StringToHash("OpenIdle");
		private static readonly int AnimStateClosedIdle = Animator.StringToHash("ClosedIdle");
		private static readonly string[] AllAnimatorStateNames =
		{
			"Show",
			"Hide",
			"OpenIdle",
			"ClosedIdle",
		};

		[Inject]
		public IBKLoggingService BKLoggingService { get; set; }

		private IJellyLogger Logger
		{
			get { return BKLoggingService.GetLogger(GetType().Name); }
		}
		public NewsResourceProvider ResourceProvider { get { return _resourceProvider; } }

		public bool IsLiveNewsVisible { get; private set; }

		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private Image[] _icons;
		[SerializeField]
		private Text _text;
		[SerializeField]
		private Image _iconToColor;
		[SerializeField]
		private Image _avatar;

		[SerializeField]
		private NewsResourceProvider _resourceProvider;

		public readonly Signal WillHide = new Signal();
		public readonly Signal DidHide = new Signal();
		/// <summary>
		/// True once WillHide has been raised by entering Hide in the current show and hide
		/// sequence; reset after DidHide.
		/// </summary>
		private bool _didSignalWillHideForCurrentSequence;

		protected override void Start()
		{
			// Starts inactive; the mediator activates the panel only when news is about to show.
			ActivateNewsPanel(false);
		}

		public void PlayShowAnimation()
		{
			if(IsLiveNewsVisible)
			{
				Logger.Log("ALREADY PLAYING SHOW");
				return;
			}

			// Hooks are added on each show and removed on ClosedIdle, and the visibility guard
			// above keeps a second show from adding another listener before then.
			AddAnimatorStateHooks();

			IsLiveNewsVisible = true;
			Logger.Log("PLAYING SHOW");

			_animator.Play(AnimStateShow);
		}

		private void AddAnimatorStateHooks()
		{
			var animState = _animator.GetBehaviour<BasicAnimationState>();
			animState.EnterSignal.AddListener(OnAnimatorEnteredState);
		}

		private void RemoveAnimatorStateHooks()
		{
			var animState = _animator.GetBehaviour<BasicAnimationState>();
			animState.EnterSignal.RemoveListener(OnAnimatorEnteredState);
		}

		private void OnAnimatorEnteredState(Animator animator, AnimatorStateInfo state, int layer)
		{
			Logger.Log("OnAnimatorEnteredState called with state " + AnimatorStateInfoUtils.FindStateName(state, AllAnimatorStateNames));
			if(state.shortNameHash == AnimStateClosedIdle)
			{
				RemoveAnimatorStateHooks();
				IsLiveNewsVisible = false;
				// If the sequence reached ClosedIdle without entering Hide, WillHide is raised
				// here first so listeners still get it before DidHide.
				if(!_didSignalWillHideForCurrentSequence)
				{
					Logger.Log("CALLING WILLHIDE FALLBACK");
					WillHide.Dispatch();
				}

				Logger.Log("CALLING DIDHIDE");
				DidHide.Dispatch();
				_didSignalWillHideForCurrentSequence = false;
			}
			else if(state.shortNameHash == AnimStateHide)
			{
				Logger.Log("CALLING WILLHIDE");
				WillHide.Dispatch();
				_didSignalWillHideForCurrentSequence = true;
			}
		}

		public void ActivateNewsPanel(bool state)
		{
			_animator.gameObject.SetActive(state);
		}

		public void PlayHideAnimation()
		{
			if(!IsLiveNewsVisible)
			{
				Logger.Log("ALREADY PLAYING HIDE ANIMATION");
				return;
			}

			Logger.Log("PLAYING AnimStateHide");
			_animator.Play(AnimStateHide);
		}

		public void SetText(string playerName, Color playerNameColor, string text)
		{
			_text.supportRichText = true;
			// Wraps the player name in a rich-text color tag followed by the news text, e.g. color
			// (1, 0.5, 0) with name and text gives <color=#FF7F00>name</color> text.
			_text.text = string.Format(TEXT_FORMAT, ToRGBHex(playerNameColor),playerName,text);
		}

		public void SetIcon(Sprite iconSprite)
		{
			foreach(var icon in _icons)
			{
				icon.gameObject.SetActive(false);
			}
			// Every icon is hidden, then the one whose sprite equals iconSprite is shown; First
			// throws if none matches, so the provider's icon must be one of the _icons sprites.
			_icons.First(icon=>icon.sprite == iconSprite).gameObject.SetActive(true);
		}

		public void SetIconBackground(Color color)
		{
			_iconToColor.color = color;
		}

		public void SetAvatar(Sprite avatarSprite)
		{
			_avatar.sprite = avatarSprite;
		}

		public static string ToRGBHex(Color c)
		{
			return string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(c.r), ToByte(c.g), ToByte(c.b));
		}

		private static byte ToByte(float f)
		{
			f = Mathf.Clamp01(f);
			// Clamps to 0..1 and truncates, so 0.5 gives 127 (7F) and 1 gives 255 (FF).
			return (byte)(f * 255);
		}
	}
}
