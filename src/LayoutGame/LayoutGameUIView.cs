/*
 * Drives the layout game's on-screen UI from a prefab loaded from Resources the first time Proxy
 * is read. Init stores the connections and values, then sets up either the pointer-distance
 * indicator or the choose-one manager, depending on the processing type. Activate runs the
 * matching coroutine and stores whether the result was high, which IsResultHigh returns
 * afterwards. Progress, timer and open state are all handled by the proxy's bubble.
 * SetCommunicator and SetupCanvas must be called before Init and InitProgress, which read what
 * they store.
 */
using System.Collections;
using BoardKings.GameCamera;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Quests;
using BoardKings.ResourcesIndication;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MiniGames;
using UnityEngine.SceneManagement;
using strange.extensions.mediation.impl;

using LayerMask = UnityEngine.LayerMask;

namespace BoardKings.LayoutGame {
    public class LayoutGameUIView : View {

        [SerializeField] private string _proxyPath;
        [SerializeField] private CanvasGroup _canvasFader;

        /// <summary>
        /// Layer indices are static, looked up by name in Awake, and used by SetUILayer to move
        /// this object between the two layers.
        /// </summary>
        private static int AlternativeUILayer;
        private static int UILayer;

        private MiniGameDataConnections _connections;
        private MiniGameDataValues  _values;
        private MiniGameChooseOneManager _chooseOneManager;
        
        private bool _isHigh;
        private LayoutGameUIProxy _proxy;
        private Canvas _mainUICanvas;
        private RectTransform _mainUICanvasRectTransform;
        private IResourcesIndicationServiceUpdator _resourceIndicator;

        private ILayoutGameCommunicator _communicator;

        public BaseQuestView BaseBubble { get { return Proxy.Bubble; } }

        /// <summary>
        /// Lazily instantiates the proxy on first access, so any bubble, indicator or input call
        /// can be the one that loads the prefab.
        /// </summary>
        private LayoutGameUIProxy Proxy {
            get {
                if (_proxy == null) {
                    CreateProxy();
                }
                return _proxy;
            }
        }
        
        protected override void Awake() {
            AlternativeUILayer = LayerMask.NameToLayer("AlternativeUI");
            UILayer = LayerMask.NameToLayer("UI");
            base.Awake();
        }

        public void SetVisibility(bool visibility) {
            // Visibility changes only the canvas group's alpha; the object stays active.
            _canvasFader.alpha = visibility ? 1 : 0;
        }

        public void SetUILayer(bool alternative) {
            transform.SetLayer(alternative ? AlternativeUILayer : UILayer);
        }

        public void CloseBubble() {
            Proxy.Bubble.SafeSetOpenState(false);
        }

        public void SetupCanvas(Canvas uiCanvas) {
            _mainUICanvas = uiCanvas;
            _mainUICanvasRectTransform = uiCanvas.transform as RectTransform;
        }

        public void SetCommunicator(ILayoutGameCommunicator communicator) {
            _communicator = communicator;
        }

        public void Init(MiniGameDataConnections connections, MiniGameDataValues values, MiniGameChooseOneManager chooseManager, IResourcesIndicationServiceUpdator resourceIndicator, ILayoutGameUIDispalyer uiDisplayer) {
            Show();
            _connections = connections;
            _values = values;
            _resourceIndicator = resourceIndicator;
            _chooseOneManager = chooseManager;
            // Only the setup for the configured processing type runs; any other type sets up
            // neither the indicator nor the choose-one manager.
            switch (_values.UiData.ProcessingType) {
                case MiniGameUiProcessingType.PointerDistance:
                    Proxy.Indicator.Init(_values.UiData.DifficultyData, _values.UiData.IndicatorData, Proxy.Input, _communicator);
                    Proxy.Indicator.SetColors(_values.BackgroundColor, _values.TargetIconColor);
                    break;
                case MiniGameUiProcessingType.ChooseOne:
                    _chooseOneManager.Init(_connections, _communicator, uiDisplayer);
                    break;
            }
        }

        public void SetupTimer(int secondsLeft) {
            Proxy.Bubble.SetTimer(secondsLeft);
        }

        public void SetBubbleInteractable(bool isInterectable) {
            Proxy.Bubble.SetInterectable(isInterectable);
        }

        public void SetTimerTime(int secondsLeft) {
            Proxy.Bubble.SetTimerTime(secondsLeft);
        }

        public void ResetTimer() {
            Proxy.Bubble.ResetTimer();
        }

        /// <summary>
        /// Init must have run first, because this reads _connections and _values. The bubble is
        /// initialised, then given its texts, then given its starting fill.
        /// </summary>
        public void InitProgress(MiniGameEnemyData enemyData, bool firstTime) {
            Proxy.Bubble.Init(_connections.UiPointProgress, enemyData, _mainUICanvasRectTransform, _values.ProgressColor, firstTime);
            Proxy.Bubble.SetData(_values);
            SetProgress(enemyData.ProgressionData);
        }

        public void ShowDamage(int damage) {
            // Damage is shown at DamageIndicationPoint, or at the progress point when that is
            // null. A scale of 0 is treated as 1.
            _resourceIndicator.IndicateResources(new ResourceIndicationContext {
                ResourceType = GUI.ResourceChangeIndicator.ResourceType.Blank,
                ResourceAmount = damage,
                WorldPosition = _connections.DamageIndicationPoint.IsNull() ? _connections.UiPointProgress.position : _connections.DamageIndicationPoint.position,
                AnimateToUI = false,
                ShowIndication = true,
                Delay = _values.DamageShowDelay,
                Scale = _values.DamageIndicationScale != 0 ? _values.DamageIndicationScale : 1f,
                Color = _values.DamageIndicationColor
            });
        }

        public void SetProgress(MiniGameReachProgression progression) {
            Proxy.Bubble.SetValue(progression);
        }

        public void ResetProgress() {
            Proxy.Bubble.CleanUp();
        }

        /// <summary>
        /// The run's result is stored in _isHigh only after the chosen coroutine finishes. Any
        /// other processing type leaves the previous value unchanged.
        /// </summary>
        public IEnumerator Activate() {
            switch (_values.UiData.ProcessingType) {
                case MiniGameUiProcessingType.PointerDistance:
                    Proxy.Indicator.SetTargetPosition(_values.UiData.IndicatorData.TargetPointPosition);
                    yield return StartCoroutine(Proxy.Indicator.Activate());
                    _isHigh = Proxy.Indicator.IsResultHigh();
                    break;
                case MiniGameUiProcessingType.ChooseOne:
                    yield return StartCoroutine(_chooseOneManager.Activate());
                    _isHigh = _chooseOneManager.IsHighResult;
                    break;
            }
        }

        public bool IsResultHigh() {
            return _isHigh;
        }

        public void HideProgress() {
            Proxy.Bubble.SetActive(false);
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        public void Show() {
            gameObject.SetActive(true);
        }

        private void CreateProxy() {
            // The prefab at _proxyPath is instantiated as a child of this view and then reset to
            // unit scale at the local origin.
            _proxy = Instantiate(Resources.Load<LayoutGameUIProxy>(_proxyPath), transform);
            _proxy.transform.localScale = Vector3.one;
            _proxy.transform.localPosition = Vector3.zero;
        }
    }
}
