/*
 * Runs the steal screen. Initialize clears any previous round, builds one pooled selection panel
 * per theme byte and shows the king. The player then picks a panel by tapping, or StealTimeOut
 * picks one at random, and the pick is raised through PlayerStealSelected. When ShowResult arrives
 * with the victims, a coroutine reveals the unpicked panels one after another, then jiggles and
 * reveals the picked one, fills in the gained amount and switches to the result view.
 * StealResultDisplayed fires when that sequence ends, when a tap skips its final wait, or at once
 * if the victims array is too short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Themes;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils.GUI;
using Signal = strange.extensions.signal.impl.Signal;

namespace BoardKings.GUI.Steal {
	public class StealPanelView : View, IPointerClickHandler, IScreenUIAdjustable {
		[SerializeField] private GameObject _findKingPanel;
		[SerializeField] private GameObject _kingResultPanel;

		[SerializeField] private Image _kingImage;
		[SerializeField] private Text _kingName;

		[SerializeField] private Text _stealCurrencyText;
		[SerializeField] private Text _stealTargetText;

		[SerializeField] private GameObject _playerSelectPanelPrefab;
		[SerializeField] private RectTransform _playerSelectionContainer;

		[SerializeField] private RectTransform _uiContainerRect;

		/// <summary>
		/// Seconds waited before the first reveal, then between jiggling the picked lock and
		/// revealing it, and last after the gained amount is shown and before StealResultDisplayed
		/// fires.
		/// </summary>
		[SerializeField] private float _preShowResultTime = 0.2F;
		[SerializeField] private float _showSelectionTime = 0.2F;
		[SerializeField] private float _postShowResultTime = 0.5F;

		/// <summary>
		/// Each panel's question-mark animation starts this many seconds after the previous one, so
		/// panel i waits i times this delay.
		/// </summary>
		private const float STEAL_QUESTION_MARK_ANIMATION_DELAY_BEFORE_START = 0.3F;
		private const string STEAL_QUESTION_MARK_START_JIGGLE = "StartQuestionMarkJiggle";
		private const string STEAL_QUESTION_MARK_FINISH_JIGGLE = "FinishQuestionMarkJiggle";

		private const string STEAL_FROM_FORMAT = "FROM {0}";

		private Color _stealCurrencyDefaultColor;

		/// <summary>
		/// Active panels in creation order; each one's SelectionIndex equals its position and
		/// indexes the victims array in ShowResult.
		/// </summary>
		private readonly List<StealPlayerSelectPanel> _playerSelections;

		private FastPool _selectionPanelPool;
		private Coroutine _showResultCoroutine;

		/// <summary>
		/// Set only once the gained amount is shown; together with a live _showResultCoroutine it
		/// lets a tap skip the remaining wait.
		/// </summary>
		private bool _ableToDismiss;

		private IProfilePictureProvider _profilePictureProvider;
		private IJellyLogger _logger;
		private IThemeAssetsLoader _themeAssetsLoader;

		private bool _shouldJiggleQuestionMarks;

		private bool _wasSelected;

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; set; }

		public strange.extensions.signal.impl.Signal<int> PlayerStealSelected { get; private set; }
		public Signal StealResultDisplayed { get; private set; }

		public StealPanelView() {
			PlayerStealSelected = new strange.extensions.signal.impl.Signal<int>();
			StealResultDisplayed = new Signal();
			_playerSelections = new List<StealPlayerSelectPanel>();
		}

		public void Initialize(byte[] selectionThemes, BasePlayer kingPlayer, IProfilePictureProvider profilePictureProvider,
			IJellyLogger logger, IThemeAssetsLoader themeAssetsLoader, bool shouldJiggleQuestionMarks) {

			_themeAssetsLoader = themeAssetsLoader;
			_shouldJiggleQuestionMarks = shouldJiggleQuestionMarks;
			_wasSelected = false;

			// Reset must run before _profilePictureProvider is assigned below, because Reset sets
			// it to null; it also returns the previous round's panels to the pool.
			Reset();

			_logger = logger;
			// With null themes the view stays in its reset state, with no panels, no king and no
			// picture provider.
			if (selectionThemes == null) {
				_logger.Log("Unable to initialize steal panel with empty themes", LogLevelType.Warn);
				return;
			}

			_profilePictureProvider = profilePictureProvider;

			CreatePlayerSelectionPanels(selectionThemes);
			ApplyKingPlayer(kingPlayer);

			_stealCurrencyDefaultColor = _stealCurrencyText.color;
		}

		public void ShowHidePanel(bool show, bool shouldTimeOut = false) {
			gameObject.SetActive(show);
		}

		public void StealTimeOut() {
			if (!_wasSelected) {
				// Simulating the button click sends the random pick through the same
				// OnPlayerSelected path as a real tap.
				StealPlayerSelectPanel randomPanel = _playerSelections.GetRandom();
				randomPanel.OnSelectionButtonClicked();
			}
		}

		public void ShowResult(MinglePlayer[] victims, byte selectedIndex, byte kingIndex, BKResource gainedResources) {
			// Victims are indexed by each panel's SelectionIndex, so the array needs at least one
			// entry per panel; otherwise the result event is raised straight away so listeners are
			// not left waiting.
			if (victims.Length < _playerSelections.Count) {
				_logger.Log("Unable to show steal result since the sent victims does not align with selections", LogLevelType.Warn);
				StealResultDisplayed.Dispatch();
				return;
			}

			_showResultCoroutine = StartCoroutine(ShowResultInternal(victims, selectedIndex, kingIndex, gainedResources));
		}

		private void OnPlayerSelected(byte selectedIndex) {
			_wasSelected = true;

			// Panels were subscribed with AddOnce, which drops only the clicked panel's listener;
			// removing it from every panel stops any other panel from raising a second pick.
			foreach (StealPlayerSelectPanel selectionItem in _playerSelections) {
				selectionItem.PlayerSelected.RemoveListener(OnPlayerSelected);
				selectionItem.DisableInteraction();
				selectionItem.ShowSelected(selectionItem.SelectionIndex == selectedIndex);

				if (_shouldJiggleQuestionMarks) {
					selectionItem.GetComponent<Animator>().SetTrigger(STEAL_QUESTION_MARK_FINISH_JIGGLE);
				}
			}

			PlayerStealSelected.Dispatch(selectedIndex);
		}

		private void ApplyKingPlayer(BasePlayer kingPlayer) {
			if (kingPlayer == null) {
				return;
			}

			// The picture may arrive later, so the loader gets a callback that sets the king image
			// whenever a sprite is ready.
			Action<Sprite> spriteAction = sprite => _kingImage.sprite = sprite;
			IProfilePictureLoader kingPictureLoader = _profilePictureProvider.GetProfilePictureLoader(kingPlayer);
			kingPictureLoader.UpdateSprite = spriteAction;
			_kingName.text = kingPlayer.Name;
		}

		private void CreatePlayerSelectionPanels(byte[] selectionThemes) {
			for (byte i = 0; i < selectionThemes.Length; i++) {
				// Pool instances come back unparented and are then placed under the container with
				// worldPositionStays false, so they keep their prefab local layout.
				StealPlayerSelectPanel playerSelection = GetSelectionPanelPool().FastInstantiate<StealPlayerSelectPanel>(null);
				_playerSelections.Add(playerSelection);
				playerSelection.gameObject.transform.SetParent(_playerSelectionContainer, worldPositionStays: false);

				byte themeId = selectionThemes[i];
				playerSelection.PlayerSelected.AddOnce(OnPlayerSelected);
				playerSelection.Initialize(i, themeId, _themeAssetsLoader);

				if (_shouldJiggleQuestionMarks) {
					// Staggered start: with the 0.3 second delay, panels 0, 1 and 2 begin jiggling
					// at 0, 0.3 and 0.6 seconds.
					DelayedDispatcher.DelayedPromise(STEAL_QUESTION_MARK_ANIMATION_DELAY_BEFORE_START * i).Then(() => {
						playerSelection.GetComponent<Animator>().SetTrigger(STEAL_QUESTION_MARK_START_JIGGLE);
					});
				}
			}
		}

		private IEnumerator ShowResultInternal(MinglePlayer[] victims, byte selectedIndex, byte kingIndex, BKResource gainedResources) {
			yield return new WaitForSeconds(_preShowResultTime);

			// Each reveal is awaited, so unpicked panels open one after another and the picked one
			// opens last.
			yield return StartCoroutine(RevealNonSelectedPlayers(victims, selectedIndex, kingIndex));
			yield return StartCoroutine(RevealSelectedPlayer(victims, selectedIndex, kingIndex));

			DisplayGainedResults(victims, selectedIndex, gainedResources);

			yield return new WaitForSeconds(_postShowResultTime);

			_showResultCoroutine = null;
			StealResultDisplayed.Dispatch();
		}

		private IEnumerator RevealNonSelectedPlayers(MinglePlayer[] victims, byte selectedIndex, byte kingIndex) {
			foreach (StealPlayerSelectPanel selectionPanel in _playerSelections) {
				byte playerIndex = selectionPanel.SelectionIndex;
				if (playerIndex == selectedIndex) {
					continue;
				}

				MinglePlayer victimPlayer = victims[playerIndex];
				bool isKing = playerIndex == kingIndex;
				yield return StartCoroutine(selectionPanel.ShowResult(victimPlayer, isKing, _profilePictureProvider));
			}
		}

		private IEnumerator RevealSelectedPlayer(MinglePlayer[] victims, byte selectedIndex, byte kingIndex) {
			// Null when no panel carries the selected index; the wait below still runs, but
			// nothing is revealed.
			StealPlayerSelectPanel selectedPlayerPanel = _playerSelections
				.FirstOrDefault(panel => panel.SelectionIndex == selectedIndex);

			if (selectedPlayerPanel != null) {
				selectedPlayerPanel.JiggleLock();
			}

			yield return new WaitForSeconds(_showSelectionTime);

			if (selectedPlayerPanel != null) {
				selectedPlayerPanel.StopJiggleLock();

				MinglePlayer selectedPlayer = victims[selectedIndex];

				bool isKing = selectedIndex == kingIndex;
				yield return StartCoroutine(selectedPlayerPanel.ShowResult(selectedPlayer, isKing, _profilePictureProvider));
			}
		}

		private void DisplayGainedResults(MinglePlayer[] victims, byte selectedIndex, BKResource gainedResources) {
			// Formats the stolen amount with a short suffix in the captured default color; the
			// target text then shows the picked victim's name through STEAL_FROM_FORMAT.
			_stealCurrencyText.DisplayShortSuffixedNumberForText(gainedResources.Keys, _stealCurrencyDefaultColor);
			_stealTargetText.text = string.Format(STEAL_FROM_FORMAT, victims[selectedIndex].Name);

			ShowPanelState(isResult: true);

			_ableToDismiss = true;
		}

		private void Reset() {
			ShowPanelState(isResult: false);

			_kingImage.sprite = null;
			_kingName.text = string.Empty;

			foreach (StealPlayerSelectPanel playerSelection in _playerSelections) {
				playerSelection.transform.SetParent(null, worldPositionStays: false);
				GetSelectionPanelPool().FastDestroy(playerSelection.gameObject);
			}

			_playerSelections.Clear();

			_stealCurrencyText.text = string.Empty;
			_stealTargetText.text = string.Empty;

			_showResultCoroutine = null;
			_ableToDismiss = false;
			_profilePictureProvider = null;
		}

		private void ShowPanelState(bool isResult) {
			_findKingPanel.SetActive(!isResult);
			_kingResultPanel.SetActive(isResult);
		}

		private FastPool GetSelectionPanelPool() {
			if (_selectionPanelPool != null) {
				return _selectionPanelPool;
			}

			_selectionPanelPool = new FastPool(_playerSelectPanelPrefab, null, true, 0, 0);
			return _selectionPanelPool;
		}

		public void OnPointerClick(PointerEventData eventData) {
			// A tap counts only during the final wait of the result sequence, after the gained
			// amount is shown and before the coroutine clears its handle.
			if (!_ableToDismiss || _showResultCoroutine == null) {
				return;
			}

			// Stopping the coroutine skips its own dispatch, so the event is raised here instead.
			StopCoroutine(_showResultCoroutine);
			StealResultDisplayed.Dispatch();
		}

		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager) {
			RectTransform panel = _uiContainerRect;
			var scale = panel.localScale;
			// Divides the container's current scale by the ratio, so a scale of 1 with a ratio of
			// 1.25 becomes 0.8; a second call divides that result again.
			scale = scale / canvasScreenManager.GoldenAspectRatio;
			panel.localScale = scale;
		}
	}
}
