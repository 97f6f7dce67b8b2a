/*
 * Shows a mini game's progress bubble: a fill line and counter for how far the current value has
 * moved from start to target, an optional countdown, and two slides (intro and info). Init stores
 * the enemy data, resets the timer, open state and progress from it, places the bubble at a world
 * point and picks a slide. Open and close sit on top of the base quest view, with one rule added:
 * a non-interactable bubble does not open, and turning interaction off while open closes it.
 */
using System;
using BoardKings.Quests;
using BoardKings.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MiniGames;

namespace BoardKings.LayoutGame {
	public class LayoutGameBubble : BaseQuestView {
		private const string COUNTER_FORMAT = "{0} / {1}";

	    private static readonly int HasTimerHash = Animator.StringToHash("hasTimer");

		[SerializeField] private Image _line;
		[SerializeField] private Text _counterLabel;
		[SerializeField] private Text _timerLabel;
		[SerializeField] private Text _innerTimerLabel;
		[SerializeField] private Text _introLable;
		[SerializeField] private Text _refreshLabel;
		[SerializeField] private Text _refreshDoneLabel;
	    [SerializeField] private GameObject _introSlide;
        [SerializeField] private GameObject _infoSlide;
		/// <summary>
		/// Set in Init to true when the start value is above the target, meaning progress counts
		/// down.
		/// </summary>
		private bool _isReversed;
		private bool _isInteractable;
		private MiniGameEnemyData _data;
		private Transform _uiPoint;

		public override Vector3 QuestWorldPosition {
			get { return _uiPoint == null ? Vector3.zero : _uiPoint.position; }
		}

		public void Init(Transform uiPoint, MiniGameEnemyData data, RectTransform canvasRectTransform, Color progressColor, bool firstTime) {
			_data = data;
			_uiPoint = uiPoint;

			_isReversed = data.ProgressionData.StartValue > data.ProgressionData.TargetValue;

			_isInteractable = true;
			// _data must already be assigned here, because CleanUp reads _data.ProgressionData to
			// refresh the fill and counter.
			CleanUp();

			SetActive(true);

			// Color.clear means the line keeps the color it already has.
			if(progressColor != Color.clear) {
				_line.color = progressColor;
			}

			ApplyAttachmentPosition(_uiPoint.position);
			SyncQuestCanvasPosition();
			// A first-time player sees the intro slide; everyone else sees the info slide.
			if(firstTime) {
				PressedHelp();
			} else {
				PressedIntro();
			}
		}

		public void SetData(MiniGameDataValues values) {
			_introLable.text = values.IntroText;
			_refreshLabel.text = values.RefreshText;
			_refreshDoneLabel.text = values.RefreshedText;
			// A size of zero or less keeps the label's current font size.
			if(values.RefreshedTextSize > 0) {
				_refreshDoneLabel.fontSize = values.RefreshedTextSize;
			}
		}

        public void PressedIntro() {
            _introSlide.SetActive(false);
            _infoSlide.SetActive(true);
        }

        public void PressedHelp() {
            _introSlide.SetActive(true);
            _infoSlide.SetActive(false);
        }

		public void SetTimer(int secondsLeft) {
			_questAnimator.SetBool(HasTimerHash, true);
			SetTimerTime(secondsLeft);
			_innerTimerLabel.gameObject.SafeSetActive(true);
			_refreshLabel.gameObject.SafeSetActive(true);
			_refreshDoneLabel.gameObject.SafeSetActive(false);
		}

		public void SetTimerTime(int secondsLeft) {
			TimeSpan span = TimeSpan.FromSeconds(secondsLeft);
			string formattedTime = span.ToTimerDisplayFormat();

			// Only one label gets the new time: the inner label while the bubble is open, the
			// outer one while it is closed.
			if (IsOpen) {
				_innerTimerLabel.text = formattedTime;
			} else {
				_timerLabel.text = formattedTime;
			}
		}

		public void ResetTimer() {
			_questAnimator.SetBool(HasTimerHash, false);
			_innerTimerLabel.gameObject.SafeSetActive(false);
			_refreshLabel.gameObject.SafeSetActive(false);
			_refreshDoneLabel.gameObject.SafeSetActive(true);
		}

		public void CleanUp() {
			ResetTimer();
			SafeSetOpenState(false);
			SetValue(_data.ProgressionData);
        }

		/// <summary>
		/// Turning interaction off while the bubble is open closes it at once; turning it on does
		/// not reopen it.
		/// </summary>
		public void SetInterectable(bool isInterectable) {
			_isInteractable = isInterectable;
			if(IsOpen && !isInterectable) {
				CloseBubble();
			}
		}

		public override void CloseBubble() {
			base.CloseBubble();
			MoveToBack();
		}

		/// <summary>
		/// Example: start 0, target 10, current 4 gives factor 0.4, so the fill is 0.4, or 0.6 when
		/// IsReverse is set, and the counter reads "4 / 10". With start 10, target 0 and current 4,
		/// the factor is -6 / -10 = 0.6, and the counter again reads "4 / 10" because it shows the
		/// larger bound.
		/// </summary>
		public void SetValue(MiniGameReachProgression progression) {
			int deltaTarget = progression.TargetValue - progression.StartValue;
			int deltaCurr = progression.CurrValue - progression.StartValue;
			float factor = (float)deltaCurr/(float)deltaTarget;
			_line.fillAmount = progression.IsReverse ? 1 - factor : factor;
			_counterLabel.text = String.Format(COUNTER_FORMAT, progression.CurrValue, Mathf.Max(progression.StartValue, progression.TargetValue));
		}

		/// <summary>
		/// Does nothing when the bubble is already in the requested state; otherwise it calls
		/// OpenBubble or CloseBubble to match the requested state.
		/// </summary>
		public void SafeSetOpenState(bool state) {
			if (state == IsOpen) {
				return;
			}

			if (state) {
				OpenBubble();
			} else {
				CloseBubble();
			}
		}

		public override void OpenBubble() {
			// A non-interactable bubble ignores open requests, and SafeSetOpenState then has no
			// effect.
			if (!_isInteractable) {
				return;
			}
			// Opening from the closed state always switches to the info slide first.
			if(!IsOpen) {
				PressedIntro();
			}
			base.OpenBubble();		    
		}

		public void SetActive(bool isActive) {
			gameObject.SetActive(isActive);
		}

		protected override void OnEnable() {
			//no need to animate here updated manually
		}

	}
}
