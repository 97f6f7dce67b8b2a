/*
 * Shows the avatar chooser. A proxy prefab is loaded from Resources when the panel appears and
 * destroyed when it hides, and a coroutine spins through random avatars before the player can
 * confirm. DisplaySelection stores the list and callback, indexes the sprites by id, shows the
 * panel and starts a spin. The select button ends the choice and reports the last displayed id,
 * and the refresh button starts another spin or stops a running one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Inventory;
using BoardKings.Logs;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.ChooseAvatarPanel {
    public class ChooseAvatarPanelView : View {
        private const string UNCONFIGURED_AVATAR_IMAGE_FORMAT = "Avatar {0} is not configured";

        /// <summary>
        /// Never cleared, so ids from earlier calls stay mapped; an entry with the same id is
        /// overwritten.
        /// </summary>
        private Dictionary<int, AvatarSelectionData> _availableSelectionMap = new Dictionary<int, AvatarSelectionData>();
        [SerializeField] private string _proxyLoadPath;
        [SerializeField] private float _switchSelectionTimeSecs = 0.1f;
        [SerializeField] private float _randomizationTimeSecs = 1f;
        private ChooseAvatarProxy _proxy;
        
        private List<AvatarSelectionData> _currentlyAvailableSelections;
        /// <summary>
        /// Id of the avatar on screen; reset to 0 after each confirm.
        /// </summary>
        private int _currentlySelectedAvatar;
        private Coroutine _randomizerRoutine;
        private Action<int> _onSelectionCompletedCallback;
        private IJellyLogger _logger;
        private ICanvasScreenManager _canvasScreenManager;
        
        public Button SelectButton {
            // Valid only while the proxy exists, that is, while the panel is visible.
            get { return _proxy.SelectButton; }
        }

        public void DisplaySelection(List<AvatarSelectionData> availableAvatars, Action<int> onComplete) {
            _currentlyAvailableSelections = availableAvatars;
            foreach (var selection in availableAvatars) {
                _availableSelectionMap[selection.AvatarId] = selection;
            }

            _onSelectionCompletedCallback = onComplete;
            ChangeVisibility(true);
            // Starts the initial spin through the same toggle the refresh button uses.
            OnRefreshClicked();
        }

        public void Initialize(IJellyLogger logger, ICanvasScreenManager canvasScreenManager) {
            _logger = logger;
            _canvasScreenManager = canvasScreenManager;
        }
        
        public void OnRefreshClicked() {
            if (_randomizerRoutine == null) {
                _randomizerRoutine = StartCoroutine(StartRandomizer());
            }
            else {
                // A refresh during a spin stops it and keeps the avatar last shown.
                StopRandomizer();
            }
        }

        public void OnSelectClicked() {
            _currentlyAvailableSelections = null;
            StopRandomizer();
            ChangeVisibility(false);
            // The callback receives the chosen id before the reset below.
            _onSelectionCompletedCallback.SafeInvoke(_currentlySelectedAvatar);
            _currentlySelectedAvatar = 0;
        }

        public void ChangeVisibility(bool show) {
            if (show && _proxy == null) {
                InitializeProxy();
            }
            else if (!show && _proxy != null) {
                // The proxy is destroyed rather than hidden, so each show instantiates a fresh
                // copy and wires its buttons again.
                Destroy(_proxy.gameObject);
                _proxy = null;
            }
            gameObject.SetActive(show);
        }

        private void InitializeProxy() {
            if (_proxy != null) {
                return;
            }

            var prefab = Resources.Load<ChooseAvatarProxy>(_proxyLoadPath);
            var instance = Instantiate(prefab, transform, false);
            _proxy = instance;
            // The scale is reset to one after parenting; the proxy's screen fit then scales its
            // inner container.
            _proxy.transform.localScale = Vector3.one;
            _proxy.InitializeButtons(OnRefreshClicked, OnSelectClicked);
            _proxy.AdjustUIToScreenSize(_canvasScreenManager);
        }

        private IEnumerator StartRandomizer() {
            // Both buttons stay disabled for the whole spin, so no selection can be made while
            // avatars are still switching.
            ChangeIntractability(false);
            // With the field defaults of 1 s and 0.1 s, the loop switches roughly ten times, once
            // every 0.1 s; float rounding can add or drop one switch.
            var timer = _randomizationTimeSecs;
            while (timer > 0) {
                yield return new WaitForSeconds(_switchSelectionTimeSecs);
                timer -= _switchSelectionTimeSecs;
                RandomizeSelection();
            }
            ChangeIntractability(true);
            // Cleared so that the next refresh starts a new spin instead of stopping one.
            _randomizerRoutine = null;
        }

        private void ChangeIntractability(bool interactive) {
            _proxy.RefreshButton.interactable = interactive;
            SelectButton.interactable = interactive;
        }

        private void StopRandomizer() {
            if (_randomizerRoutine != null) {
                StopCoroutine(_randomizerRoutine);
                _randomizerRoutine = null;
            }
        }

        private void RandomizeSelection() {
            _currentlySelectedAvatar = GetRandomAvatar();
            DisplaySelectedAvatar();
        }

        private void DisplaySelectedAvatar() {
            // The id must be in the map; a mapped entry without a sprite logs a warning and still
            // assigns the null sprite.
            var sprite = _availableSelectionMap[_currentlySelectedAvatar].Image;
            if (sprite == null) {
                _logger.Log(string.Format(UNCONFIGURED_AVATAR_IMAGE_FORMAT, _currentlySelectedAvatar), LogLevelType.Warn);
            }
            _proxy.SelectionDisplay.sprite = sprite;
        }

        private int GetRandomAvatar() {
            // The integer Range excludes its maximum, so with 5 avatars the index runs from 0 to
            // 4.
            var index = UnityEngine.Random.Range(0, _currentlyAvailableSelections.Count);
            return _currentlyAvailableSelections[index].AvatarId;
        }
    }
}
