/*
 * Connects board, theme, quality and recording signals to a ShadowSystemView that renders board
 * shadows, and skips drawing while quality is Fast. A one-off redraw follows board creation, board
 * graphics changes and a new theme color. A recording request keeps the view rendering until a
 * stop request arrives or a shared timeout counts down to zero in a coroutine; later requests can
 * only extend that timeout. Each listener added in OnRegister must be removed in OnRemove.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Logs;
using BoardKings.Services;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using MideRel.Logs;
using RSG;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using System.Collections;
using UnityEngine;

namespace BoardKings.EffectCamera
{
    public class ShadowSystemMediator : Mediator
    {
        public const float DEFAULT_RECORD_TIMEOUT = 5f;
        private const string LOGGER_PREFIX = "ShadowSystem";

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public BoardGraphicChangedSignal BoardGraphicChangedSignal { get; private set; }

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

        [Inject]
        public ThemeChangedSignal ThemeChangedSignal { get; private set; }

        [Inject]
        public ShadowRecordSignal ShadowRecordSignal { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IQualitySettingsService QualitySettingsService { get; private set; }

        [Inject]
        public ShadowSystemView ShadowSystemView { get; set; }

        /// <summary>
        /// Any quality other than Fast counts as enabled. The value is read fresh on each access,
        /// so it follows the current setting.
        /// </summary>
        private bool ShadowFeatureEnabled
        {
            get => QualitySettingsService.CurrentQualitySetting != QualitySettingType.Fast;
        }

        /// <summary>
        /// Seconds of recording left: raised only by OnStartRecording, decremented by
        /// TimeoutCoroutine and zeroed by StopRecording.
        /// </summary>
        private float _timeout = 0;

        private IJellyLogger _logger;
        
        [PostConstruct]
        public void PostConstruct()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public override void OnRegister()
        {
            BoardCreationFinishedSignal.AddListener(InitializeShadowDrawing);
            BoardGraphicChangedSignal.AddListener(Redraw);
            ApplyNewThemeSignal.AddListener(ChangeShadowColor);
            ShadowRecordSignal.AddListener(OnShadowRecording);
            QualitySettingsService.QualityChangedSignal.AddListener(OnQualitySettingsChanged);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            BoardCreationFinishedSignal.RemoveListener(InitializeShadowDrawing);
            BoardGraphicChangedSignal.RemoveListener(Redraw);
            ApplyNewThemeSignal.RemoveListener(ChangeShadowColor);
            ShadowRecordSignal.RemoveListener(OnShadowRecording);
            QualitySettingsService.QualityChangedSignal.RemoveListener(OnQualitySettingsChanged);

            base.OnRemove();
        }

        /// <summary>
        /// Moves this object to the board and re-runs the view's Initialize only on a real move.
        /// That refreshes the camera projection and clip values pushed into shader globals.
        /// </summary>
        private void SetNewBoardPosition(Vector3 position)
        {
            if (transform.position != position)
            {
                transform.position = position;
                ShadowSystemView.Initialize(QualitySettingsService.CurrentQualitySetting);
            }
        }

        private void OnQualitySettingsChanged(QualitySettingType qualityType)
        {
            // Initialize runs even for Fast, so the view rebinds its plain white texture. A redraw
            // follows only when the current quality enables shadows.
            ShadowSystemView.Initialize(qualityType);
            if (ShadowFeatureEnabled)
            {
                ShadowSystemView.RedrawShadows(qualityType);
            }
        }

        private void InitializeShadowDrawing()
        {
            // Stops any recording left from a previous board first, which also resets the timeout
            // and ends the countdown coroutine.
            StopRecording();

            if (!ShadowSystemView.IsInitialized)
            {
                ShadowSystemView.Initialize(QualitySettingsService.CurrentQualitySetting);
            }

            Redraw();
        }

        private void Redraw()
        {
            if (!ShadowFeatureEnabled)
            {
                return;
            }

            SetNewBoardPosition(BoardModel.BoardWorldPosition);
            // RedrawShadows uses its quality argument only when the view is not yet initialised.
            ShadowSystemView.RedrawShadows(QualitySettingType.Good);
        }

        /// <summary>
        /// Each ApplyNewThemeSignal queues one handler that waits for the next ThemeChangedSignal
        /// and then for the skin promise, so the color is applied only after both have resolved.
        /// </summary>
        private void ChangeShadowColor(IPromise<IBoardSkinData> skinDataPromise)
        {
            // Apply new shadow color after skin change end and will be redrawed on one of shadow signals (dice roll or move)
            ThemeChangedSignal.AddOnce(() => skinDataPromise.Then((skinData) =>
            {
                ShadowSystemView.SetNewColor(skinData.ShadowColor.Color);
                if (ShadowFeatureEnabled)
                {
                    ShadowSystemView.RedrawShadows(QualitySettingsService.CurrentQualitySetting);
                }
            }));
        }

        private void OnShadowRecording(bool state, float timeout)
        {
            if (state)
            {
                OnStartRecording(timeout);
            }
            else
            {
                StopRecording();
            }
        }

        private void OnStartRecording(float timeout)
        {
            if (!ShadowFeatureEnabled)
            {
                return;
            }

            SetNewBoardPosition(BoardModel.BoardWorldPosition);

            // The timeout only grows. With 2 seconds left, a 5-second request raises it to 5,
            // while a 1-second request leaves it at 2.
            if (timeout > _timeout)
            {
                _timeout = timeout;
            }

            // When already recording, the running coroutine simply sees the larger timeout, so
            // this path does not start a second one.
            if (!ShadowSystemView.IsRecording)
            {
                ShadowSystemView.StartRecording();
                StartCoroutine(TimeoutCoroutine());
            }
        }

        private void StopRecording()
        {
            _timeout = 0f;
            ShadowSystemView.StopRecording();
            // StopAllCoroutines also ends TimeoutCoroutine, the only coroutine this mediator
            // starts.
            StopAllCoroutines();
        }

        private IEnumerator TimeoutCoroutine()
        {
            // A frame-based countdown: a 5-second timeout at 60 frames per second lasts about 300
            // frames. The value can end slightly below zero, hence the reset afterwards.
            while (_timeout > 0f)
            {
                _timeout -= Time.deltaTime;
                yield return null;
            }

            ShadowSystemView.StopRecording();
            _timeout = 0f;
        }
    }
}
