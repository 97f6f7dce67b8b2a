/*
 * One card on the steal screen. It starts hidden, with a themed lock and a selection button, and
 * turns into a reveal of a victim's name, resources and picture. The parent view calls Initialize
 * and listens to PlayerSelected. On a pick it calls DisableInteraction and ShowSelected on every
 * card before any ShowResult, so IsSelected is already set when the revealed content is colored.
 * JiggleLock and StopJiggleLock bracket the wait before the picked card is revealed, sharing the
 * _isJiggling flag with the rotating coroutine.
 */
using System;
using System.Collections;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Themes;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using static MideRel.JellyTween.Base.Easing;
using MideRel.Logs;
using strange.extensions.signal.impl;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Steal {
	public class StealPlayerSelectPanel : MonoBehaviour {
		[SerializeField] private Color _selectedColor;
		[SerializeField] private Color _shownColor;
		[SerializeField] private Color _hiddenColor;

		[SerializeField] private Color _selectedTextColor;
		[SerializeField] private Color _shownTextColor;
		[SerializeField] private Color _shownTextOutlineColor;

		[SerializeField] private GameObject _hiddenArrow;
		[SerializeField] private GameObject _selectedArrow;

		[SerializeField] private Image _shownBackgroundImage;
		[SerializeField] private Image _hiddenBackgroundImage;
		[SerializeField] private Image _lockImage;

		[SerializeField] private Button _selectionButton;
		[SerializeField] private GameObject _hiddenButtonState;
		[SerializeField] private GameObject _shownButtonState;

		[SerializeField] private GameObject _hiddenContent;
		[SerializeField] private GameObject _shownContent;

		[SerializeField] private Image _kingIcon;
		[SerializeField] private Text _shownResourceText;
		[SerializeField] private Text _shownNameText;
		[SerializeField] private Image _shownPlayerImage;
		[SerializeField] private Image _shownCurrencyIcon;

		[SerializeField] private EaseType _showResultEase;
		[SerializeField] private float _showResultTime = 0.5F;

		[SerializeField] private float _jiggleFrequency = 0.1F;
		[SerializeField] private float _jiggleAngle = 20F;

		/// <summary>
		/// Fetched from the resource text in Initialize; recolored or cleared whenever the text
		/// colors change.
		/// </summary>
		private Outline[] _shownResourceTextOutlines;
		private bool _isJiggling;
		private Coroutine _jiggleCoroutine;

		private IThemeAssetsLoader _themeAssetsLoader;

		public byte SelectionIndex { get; private set; }
		public bool IsSelected { get; private set; }

		public Signal<byte> PlayerSelected { get; private set; }

		public StealPlayerSelectPanel() {
			PlayerSelected = new Signal<byte>();
		}

		public void Initialize(byte selectionIndex, byte themeId, IThemeAssetsLoader themeAssetsLoader) {
			_themeAssetsLoader = themeAssetsLoader;

			// Instances come from a pool, so everything a previous round touched is restored here;
			// SelectionIndex is assigned afterwards because the reset sets it to 0.
			ResetToHidden();

			SelectionIndex = selectionIndex;
			ApplyThemeLock(themeId);
			_shownResourceTextOutlines = _shownResourceText.GetComponents<Outline>();
		}

		public void OnSelectionButtonClicked() {
			PlayerSelected.Dispatch(SelectionIndex);
		}

		public void DisableInteraction() {
			_selectionButton.interactable = false;
		}

		/// <summary>
		/// Yields for _showResultTime, so the caller's yield lasts as long as the shrink animation
		/// of the hidden content.
		/// </summary>
		public IEnumerator ShowResult(MinglePlayer targetPlayer, bool isKing, IProfilePictureProvider profilePictureProvider) {
			ShowPanelState(isHidden: false);

			ApplyPlayer(targetPlayer, profilePictureProvider);

			if (isKing) {
				_kingIcon.color = IsSelected ? _selectedTextColor : _shownTextColor;
				_kingIcon.enabled = true;
			}

			// Shrinks the hidden cover to zero scale over _showResultTime with the configured
			// ease, uncovering the shown content.
			ScaleTween scaleTween = Vector3JellyTween.Play<ScaleTween>(_hiddenContent, Vector3.zero, _showResultTime, _showResultEase, 0f, false);
			scaleTween.PlayOnStart = true;

			scaleTween.OnTweenComplete = () => Destroy(scaleTween);

			yield return new WaitForSeconds(_showResultTime);
		}

		public void ShowSelected(bool isSelected) {
			_hiddenArrow.SetActive(!isSelected);
			_selectedArrow.SetActive(isSelected);

			Color targetColor = isSelected ? _selectedTextColor : _shownTextColor;
			ApplyShownTextColor(ref targetColor);

			IsSelected = isSelected;

			// Only the picked card changes its background here; ShowPanelState later leaves a
			// selected card's background alone, so the selected color survives the reveal.
			if (IsSelected) {
				ChangeBackgroundColor(_selectedColor);
			}
		}

		public void JiggleLock() {
			// A second call while the coroutine is running is ignored, so only one jiggle loop
			// rotates the lock at a time.
			if (_jiggleCoroutine != null) {
				return;
			}

			_isJiggling = true;
			_jiggleCoroutine = StartCoroutine(JiggleLockInternal());
		}

		public void StopJiggleLock() {
			// The loop notices this only at its next check, up to _jiggleFrequency seconds later,
			// and then straightens the lock and clears its handle.
			_isJiggling = false;
		}

		private void ApplyShownTextColor(ref Color targetColor) {
			_shownResourceText.color = targetColor;
			_shownNameText.color = targetColor;
			_shownCurrencyIcon.color = targetColor;

			foreach (Outline outline in _shownResourceTextOutlines) {
				outline.effectColor = Color.clear;
			}
		}

		private void ApplyThemeLock(byte themeId) {
			// The sprite loads asynchronously; a null result keeps the current lock image, and a
			// failure is only logged with the theme id.
			_themeAssetsLoader.LoadStealLockSprite(themeId).Then(sprite => {
				if (sprite != null) {
					_lockImage.sprite = sprite;
				}
			}).Catch(exception => {
				JalsaVio.Log(string.Format("No image for StealPlayer provided for theme {0}, e:{1}", themeId, exception.Message), LogLevelType.Error);
			});
		}

		private void ApplyPlayer(MinglePlayer targetPlayer, IProfilePictureProvider profilePictureProvider) {
			if (targetPlayer == null) {
				return;
			}

			var resourcesDescriptionType = targetPlayer.Resources.Keys.DescriptionTypeForNumber();
			_shownResourceText.text = targetPlayer.Resources.Keys.GetShortSuffixedNumberDisplay();
			// A selected card takes a color from the amount's size class; other cards use the
			// plain shown color.
			_shownResourceText.color = IsSelected
				? resourcesDescriptionType.NumberColor(_selectedTextColor)
				: _shownTextColor;

			foreach (Outline outline in _shownResourceTextOutlines) {
				if (IsSelected) {
					// The outline appears only on the selected card, and only when the amount
					// falls in the millions class or above.
					outline.effectColor = resourcesDescriptionType >= NumberDescriptionType.Millions
						? _shownTextOutlineColor
						: Color.clear;
				} else {
					outline.effectColor = Color.clear;
				}
			}

			_shownNameText.text = targetPlayer.Name;
			Action<Sprite> spriteAction = sprite => {
				_shownPlayerImage.sprite = sprite;
			};

			// The loader calls back whenever the picture is ready, so the image may fill in after
			// the reveal has started.
			IProfilePictureLoader targetPicLoader = profilePictureProvider.GetProfilePictureLoader(targetPlayer);
			targetPicLoader.UpdateSprite = spriteAction;
		}

		private void ResetToHidden() {
			ChangeBackgroundColor(_hiddenColor);
			_kingIcon.enabled = false;
			_selectedArrow.SetActive(false);

			_hiddenContent.transform.localScale = Vector3.one;
			_shownNameText.text = string.Empty;
			_shownResourceText.text = string.Empty;

			IsSelected = false;
			SelectionIndex = 0;

			_isJiggling = false;
			_jiggleCoroutine = null;

			ShowPanelState(isHidden: true);
		}

		private void ChangeBackgroundColor(Color targetColor) {
			_shownBackgroundImage.color = targetColor;
			_hiddenBackgroundImage.color = targetColor;
		}

		private void ShowPanelState(bool isHidden) {
			// The hidden state keeps the button clickable and the hidden arrow visible; the shown
			// state turns both off.
			_hiddenArrow.SetActive(isHidden);

			_selectionButton.interactable = isHidden;
			_hiddenButtonState.SetActive(isHidden);
			_shownButtonState.SetActive(!isHidden);

			if (!IsSelected) {
				ChangeBackgroundColor(isHidden ? _hiddenColor : _shownColor);
			}
		}

		private IEnumerator JiggleLockInternal() {
			var alternatingDirection = 1;

			while (_isJiggling) {
				// Each step starts from no rotation before turning, so the lock alternates instead
				// of accumulating: with the defaults it sits at 20, -20, 20 degrees, changing
				// every 0.1 seconds.
				_lockImage.rectTransform.rotation = Quaternion.identity;
				_lockImage.rectTransform.Rotate(Vector3.forward, alternatingDirection * _jiggleAngle);
				alternatingDirection = -alternatingDirection;

				yield return new WaitForSeconds(_jiggleFrequency);
			}

			_lockImage.rectTransform.rotation = Quaternion.identity;

			// Clearing the handle lets a later JiggleLock start a new loop.
			_jiggleCoroutine = null;
		}
	}
}
