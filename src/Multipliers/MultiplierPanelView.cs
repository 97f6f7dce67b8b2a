/*
 * Builds and animates the multiplier panel. It creates one button per setting, stacking them with
 * sizes that scale from button to button, and resizes the content area to fit. Opening and closing
 * run an overlay fade, staggered button animations and Animator triggers. User actions are exposed
 * as signals for the mediator. The panel can only be shown after InitializeButtons has created at
 * least one button, and that call also supplies the dispatcher used for the delayed close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using DG.Tweening;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Multipliers
{
	public class MultiplierPanelView : View
	{
		[SerializeField] private RectTransform _topExtension;
		[SerializeField] private float _topOffsetFromContent;
		[SerializeField] private RectTransform _buttonsHolder;
		[SerializeField] private RectTransform _contentHolder;
		[SerializeField] private MultiplierButton _buttonPrefab;
		[SerializeField] private float _buttonHeight;
		[SerializeField] private float _buttonWidth;
		[SerializeField] private float _buttonHeightModifier;
		[SerializeField] private float _buttonWidthModifier;
		[SerializeField] private float _buttonMargin;
		[SerializeField] private float _panelBufferMargin;

		[SerializeField] private Image _overlayImage;
		[SerializeField] private float _overlayAlpha;
		[SerializeField] private float _overlayFadeDuration;
		[SerializeField] private float _buttonShowHideDelay = 0.1f;
		[SerializeField] private float _initialButtonApperanceDelay = 0.1f;
		[SerializeField] private Animator _animator;

		private IDelayedDispatcher _delayedDispatcher;

		private bool _panelAvailable;
		private bool _isPanelVisible;

		/// <summary>
		/// These three fields form a layout cursor: the offset where the next button goes, plus the
		/// next button's height and width, each multiplied by its modifier after every button.
		/// </summary>
		private float _totalButtonsHeight;
		private float _nextButtonHeight;
		private float _nextButtonWidth;

		public readonly Signal<MultiplierSetting> OnMultiplierChosenSignal = new Signal<MultiplierSetting>();
		public readonly Signal<bool> PanelVisibilityChanging = new Signal<bool>();
		public readonly Signal OnInfoButtonPressedSignal = new Signal();
		public readonly Signal OnOutsidePressedSignal = new Signal();

		/// <summary>
		/// Keyed by MultiplierId to reject duplicates; its enumeration order sets the stagger order
		/// of the buttons.
		/// </summary>
		private Dictionary<int, MultiplierButton> _multiplierButtonsMapping = new Dictionary<int, MultiplierButton>();

		private static readonly int AnimatorOpenParam = Animator.StringToHash("Open");
		private static readonly int AnimatorCloseParam = Animator.StringToHash("Close");

		public bool IsPanelAvailable => _panelAvailable;
		public bool IsPanelVisible => _isPanelVisible;

		/// <summary>
		/// Resets the layout cursor after injection.
		/// </summary>
		[PostConstruct]
		public void OnInitialize()
		{
			_totalButtonsHeight = 0;
			_nextButtonHeight = _buttonHeight;
			_nextButtonWidth = _buttonWidth;
		}

		/// <summary>
		/// Clears the old buttons first. An empty list makes the panel unavailable, hides it and
		/// collapses the content height to zero. Otherwise the cursor is reset and buttons are
		/// created in list order.
		/// </summary>
		public void InitializeButtons(List<MultiplierSetting> multiplierSettings, int playerLevel,
									IDelayedDispatcher delayedDispatcher)
		{
			ClearOldButtons();

			if (multiplierSettings.IsNullOrEmpty())
			{
				SetPanelAvailable(false);
				SetButtonAreaHeight(0);
				return;
			}

			_delayedDispatcher = delayedDispatcher;

			_totalButtonsHeight = 0;
			_nextButtonHeight = _buttonHeight;
			_nextButtonWidth = _buttonWidth;
			for (int i = 0; i < multiplierSettings.Count; i++)
			{
				MultiplierSetting multiplierSetting = multiplierSettings[i];
				CreateNextButton(multiplierSetting, playerLevel);
			}

			// With a button height of 100, a height modifier of 1.1, a margin of 10 and two
			// buttons, the total is (100+10)+(110+10)=230, plus the buffer margin.
			SetButtonAreaHeight(_totalButtonsHeight + _panelBufferMargin);
			SetPanelAvailable(_multiplierButtonsMapping.Count > 0);
		}

		public void UpdateLocksState(int playerLevel)
		{
			foreach (var multiplierButtonPair in _multiplierButtonsMapping)
			{
				multiplierButtonPair.Value.UpdateLockState(playerLevel);
			}
		}

		/// <summary>
		/// Ignores null settings, settings not yet visible at this level, and ids already present.
		/// Otherwise the new button is appended after the last one using the continuing cursor.
		/// </summary>
		public void AddNewlyAvailableMultiplier(MultiplierSetting setting, int playerLevel)
		{
			if (setting == null || setting.ShowLevel > playerLevel ||
				_multiplierButtonsMapping.ContainsKey(setting.MultiplierId))
			{
				return;
			}

			CreateNextButton(setting, playerLevel);
			SetButtonAreaHeight(_totalButtonsHeight + _panelBufferMargin);
		}

		/// <summary>
		/// The visible flag flips first. The object is activated even when hiding, so the
		/// animations can play. On show, the buttons start after the initial delay and the Animator
		/// plays at once. On hide, the buttons start at once and the Animator trigger waits for
		/// that delay.
		/// </summary>
		public void ShowHidePanel(bool show)
		{
			if (!_panelAvailable || _isPanelVisible == show)
			{
				return;
			}

			_isPanelVisible = show;
			int animationTrigger = show ? AnimatorOpenParam : AnimatorCloseParam;

			GameObjectUtils.SafeSetActive(gameObject, true);
			AnimateShowHideOverlay(show);
			ShowHideButtons(show, show ? _initialButtonApperanceDelay : 0);

			if (!show)
			{
				_delayedDispatcher.Dispatch(() => { PlayShowHidePanelAnimation(show, animationTrigger); },
											_initialButtonApperanceDelay);
			}
			else
			{
				PlayShowHidePanelAnimation(show, animationTrigger);
			}
		}

		/// <summary>
		/// When hiding, a one-shot listener on the closed state's exit deactivates the object after
		/// the close animation. PanelVisibilityChanging fires when the trigger is set, so on hide
		/// it lags by the delay.
		/// </summary>
		private void PlayShowHidePanelAnimation(bool show, int animationTrigger)
		{
			if (!show)
			{
				_animator.GetBehaviour<BasicClosedAnimationState>().ExitSignal.AddOnce(
					delegate { GameObjectUtils.SafeSetActive(gameObject, false); });
			}

			_animator.SetTrigger(animationTrigger);
			PanelVisibilityChanging.Dispatch(show);
		}

		public void OnInfoButtonPressed()
		{
			OnInfoButtonPressedSignal.Dispatch();
		}

		public void PressedOutside()
		{
			OnOutsidePressedSignal.Dispatch();
		}

		private void AnimateShowHideOverlay(bool show)
		{
			float alpha = show ? _overlayAlpha : 0f;
			_overlayImage.DOFade(alpha, _overlayFadeDuration);
		}

		/// <summary>
		/// The buttons are staggered across the overlay fade: a 0.5s fade with 5 buttons gives a
		/// 0.1s step. Show runs in mapping order and hide in reverse. The empty check avoids
		/// dividing by zero.
		/// </summary>
		private void ShowHideButtons(bool show, float buttonStartDelay)
		{
			if (_multiplierButtonsMapping.IsNullOrEmpty())
			{
				return;
			}

			IEnumerable<KeyValuePair<int, MultiplierButton>> buttonPairs =
				show ? _multiplierButtonsMapping : _multiplierButtonsMapping.Reverse();
			float duration = _overlayFadeDuration / _multiplierButtonsMapping.Count;
			float nextButtonStartDelay = buttonStartDelay;
			foreach (var multiplierButton in buttonPairs)
			{
				MultiplierButton button = multiplierButton.Value;
				button.ToggleShowHide(show, false, nextButtonStartDelay);
				nextButtonStartDelay += duration;
			}
		}

		/// <summary>
		/// Becoming unavailable hides the object; becoming available does not show it.
		/// </summary>
		private void SetPanelAvailable(bool isAvailable)
		{
			_panelAvailable = isAvailable;
			if (!isAvailable)
			{
				GameObjectUtils.SafeSetActive(gameObject, false);
			}
		}

		/// <summary>
		/// The button is placed at the current cursor offset with the current size, and the cursor
		/// then advances.
		/// </summary>
		private void CreateNextButton(MultiplierSetting setting, int playerLevel)
		{
			var instance = Instantiate(_buttonPrefab, _buttonsHolder, false) as MultiplierButton;
			instance.InitializeButton(setting, _nextButtonWidth, _nextButtonHeight, _totalButtonsHeight,
									playerLevel, OnMultiplierChosen);
			_multiplierButtonsMapping.Add(setting.MultiplierId, instance);

			_totalButtonsHeight += _nextButtonHeight + _buttonMargin;
			_nextButtonHeight *= _buttonHeightModifier;
			_nextButtonWidth *= _buttonWidthModifier;
		}

		/// <summary>
		/// Each button is hidden immediately and destroyed, and the mapping is then cleared so the
		/// same ids can be added again.
		/// </summary>
		private void ClearOldButtons()
		{
			foreach (var multiplierButton in _multiplierButtonsMapping)
			{
				multiplierButton.Value.ToggleShowHide(false, true);
				Destroy(multiplierButton.Value);
			}

			_multiplierButtonsMapping.Clear();
		}

		private void OnMultiplierChosen(MultiplierSetting setting)
		{
			OnMultiplierChosenSignal.Dispatch(setting);
		}

		/// <summary>
		/// Keeps the width. The top extension sits _topOffsetFromContent below the content height:
		/// a height of 240 with an offset of 20 gives y 220.
		/// </summary>
		private void SetButtonAreaHeight(float height)
		{
			Vector2 size = _contentHolder.sizeDelta;
			_contentHolder.sizeDelta = new Vector2(size.x, height);
			_topExtension.anchoredPosition = new Vector2(0, height - _topOffsetFromContent);
		}
	}
}
