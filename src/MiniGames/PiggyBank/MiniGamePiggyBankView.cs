/*
 * Runs a hammer-timing minigame on a piggy bank. Setup waits up to a timeout for SetupDependencies
 * to supply the main UI canvas. When interactive, it spawns the slider UI, then hooks the
 * animator's idle state so that each idle update sets the slider to the hammer's angle between two
 * indicator transforms. Until StopOnResult freezes the slider's clamped value as the result, taps
 * are forwarded as OnPlayerTap. Execution maps the result to a carrot amount, fires the Execute
 * trigger, then waits for the hit state to exit and then the recoil state to exit, dispatching
 * OnHammerHit and then OnRecoilExit. Non-interactive runs chain Execute onto
 * MiniGameSetupComplete, and cleanup destroys the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.signal.impl;
using BoardKings.MiniGames.BaseMiniGame;
using BoardKings.MiniGames.PiggyBank.UI;
using BoardKings.MiniGames.PiggyBank.StateMachine;
using Utils.GUI;
using BoardKings.GUI.UICanvas;
using BoardKings.GameCamera;

namespace BoardKings.MiniGames.PiggyBank
{
    public class MiniGamePiggyBankView : BaseMiniGameView<MiniGamePiggyBankConfig>
    {
        /// <summary>
        /// Seconds SetupMiniGame keeps polling for a canvas before it logs a warning and calls
        /// ForceCleanup.
        /// </summary>
        private const float MINIGAME_SETUP_TIMEOUT_DURATION = 5;

        public const int BREAK_EFFECT_PARTICLE_COUNT = 7;

        /// <summary>
        /// ExecuteMiniGame uses these result thresholds: below 0.66 is Small, below 0.83 is Medium,
        /// and anything else is Large; for example, 0.7 gives Medium.
        /// </summary>
        public const float SMALL_CARROT_AMT_INDICATE_THRESH = 0.66f;
        public const float MEDIUM_CARROT_AMT_INDICATE_THRESH = 0.83f;

        [SerializeField]
        private Transform _explosionOriginPivot;
        [SerializeField]
        private Transform _hammerTransform;
        [SerializeField]
        private Transform _hammerRotationIndicator1;
        [SerializeField]
        private Transform _hammerRotationIndicator2;
        [SerializeField]
        private MiniGamePiggyBankUI _miniGameUIPrefab;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private Transform _cameraPositionPivot;
        [SerializeField]
        private Transform _cameraLookAtPivot;
        [SerializeField]
        private CameraShakeData _actionShake;
        [SerializeField]
        private Transform _uiIndicatorPivot;
        /// <summary>
        /// SetHammerHeight adds this to the requested height, so the hammer sits relative to the
        /// piggy bank's own Y.
        /// </summary>
        [SerializeField]
        private float _piggyHeightOffset = -0.7f;

        public static readonly int AnimatorIdleTrigger = Animator.StringToHash("Idle");
        public static readonly int AnimatorExecuteTrigger = Animator.StringToHash("Execute");

        public readonly Signal OnPlayerTap = new Signal();
        public readonly Signal OnRecoilExit = new Signal();
        public readonly Signal<CarrotAmountType> OnHammerHit = new Signal<CarrotAmountType>();

        private MiniGamePiggyBankIdleState _idleState;
        private MiniGamePiggyBankHitState _hitState;
        private MiniGamePiggyBankRecoilState _recoilState;

        private IMainUICanvas _mainUICanvas;
        private MiniGamePiggyBankUI _miniGameUI;

        private IJellyLogger _logger;
        private ICanvasScreenManager _canvasScreenManager;

        /// <summary>
        /// Angle in degrees between the two indicator rotations, measured once per setup; it is the
        /// denominator of the slider percent.
        /// </summary>
        private float _maxAngleRange;

        public Transform UIIndicatorPivot { get { return _uiIndicatorPivot; } }
        public float MiniGameResult { get; private set; }
        public bool IsResultKnown { get; private set; }
        public bool IsInteractive { get; private set; }

        /// <summary>
        /// When set, ExecuteMiniGame reports None whatever MiniGameResult holds.
        /// </summary>
        public bool NoCarrotsResult;
        private bool _hasAllDependantSystems;

        public CameraShakeData CameraShakeData { get { return _actionShake; } }

        public void Initialize(IJellyLogger logger, ICanvasScreenManager canvasScreenManager)
        {
            _logger = logger;
            _canvasScreenManager = canvasScreenManager;
        }

        public void SetupDependencies(IMainUICanvas mainUICanvas)
        {
            _mainUICanvas = mainUICanvas;
            // SetupMiniGame polls this flag, so passing a null canvas keeps it false and setup
            // times out.
            _hasAllDependantSystems = mainUICanvas != null;
        }

        public Vector3 CameraWorldPosition { get { return _cameraPositionPivot.position; } }

        public Vector3 CameraLookAtWorldPosition { get { return _cameraLookAtPivot.position; } }

        public float StopOnResult()
        {
            // Unhooking the idle update stops the slider from moving, so the WinPercent read next
            // is the value at the moment of the call.
            _idleState.OnUpdate -= UpdateAimSlider;
            // WinPercent clamps the slider into the UI's min/max range, and this read needs the UI
            // that only interactive setups create.
            MiniGameResult = _miniGameUI.WinPercent;
            IsResultKnown = true;
            return MiniGameResult;
        }

        protected override IEnumerator SetupMiniGame(MiniGamePiggyBankConfig config)
        {
            var setupStartTime = Time.time;
            // The flag is checked once per frame after yielding; the timeout fires on the first
            // frame more than 5 seconds after setup began.
            while(!_hasAllDependantSystems)
            {
                yield return null;
                if(Time.time - setupStartTime > MINIGAME_SETUP_TIMEOUT_DURATION)
                {
                    _logger.Log("Minigame timedout", LogLevelType.Warn);
                    ForceCleanup();
                    yield break;
                }
            }

            IsInteractive = config.IsInteractive;
            IsResultKnown = false;
            MiniGameResult = 0;

            // A UI left over from an earlier run is reused, and non-interactive runs create none.
            if(_miniGameUI == null && IsInteractive)
            {
                _miniGameUI = Instantiate(_miniGameUIPrefab);
            }

            // Quaternion.Angle is unsigned, so this is the full swing between the indicators, for
            // example 90 degrees.
            _maxAngleRange = Quaternion.Angle(_hammerRotationIndicator1.localRotation, _hammerRotationIndicator2.localRotation);

            this.transform.localRotation = Quaternion.identity;
            this.transform.position = config.PiggyBankPosition;

            // GetBehaviour returns the controller's StateMachineBehaviour of that type, and these
            // instances raise the OnUpdate and OnExit events used below.
            _animator.SetTrigger(AnimatorIdleTrigger);
            _idleState = _animator.GetBehaviour<MiniGamePiggyBankIdleState>();
            _hitState = _animator.GetBehaviour<MiniGamePiggyBankHitState>();
            _recoilState = _animator.GetBehaviour<MiniGamePiggyBankRecoilState>();

            // The idle state's update keeps the slider in step with the animated hammer until
            // StopOnResult or ExecuteMiniGame removes this handler.
            _idleState.OnUpdate += UpdateAimSlider;

            if(config.IsInteractive)
            {
                // The canvas screen manager's top padding becomes the UI's vertical offset inside
                // the main canvas.
                _miniGameUI.PutInCanvas(_mainUICanvas.Canvas, _canvasScreenManager.TopPadding);
                _miniGameUI.OnClick += OnPlayerTapCheck;
            }
            else
            {
                // Without player input, execution starts on its own once setup completes, and
                // AddOnce drops the handler after its first dispatch.
                MiniGameSetupComplete.AddOnce(Execute);
            }
        }

        protected override IEnumerator ExecuteMiniGame()
        {
            CarrotAmountType carrotAmountType;

            // NoCarrotsResult overrides the thresholds; otherwise the result is bucketed before
            // the animation starts.
            if (NoCarrotsResult)
                carrotAmountType = CarrotAmountType.None;
            else if (MiniGameResult < SMALL_CARROT_AMT_INDICATE_THRESH)
                carrotAmountType = CarrotAmountType.Small;
            else if (MiniGameResult < MEDIUM_CARROT_AMT_INDICATE_THRESH)
                carrotAmountType = CarrotAmountType.Medium;
            else
                carrotAmountType = CarrotAmountType.Large;

            // Also unhooked here because non-interactive runs never call StopOnResult.
            _idleState.OnUpdate -= UpdateAimSlider;

            _animator.SetTrigger(AnimatorExecuteTrigger);

            // The hit state's exit callback sets this local flag and the loop polls it once per
            // frame; the callback is removed afterwards so runs don't stack handlers.
            var didHit = false;
            System.Action hitCallback = () => { didHit = true; };
            _hitState.OnExit += hitCallback;

            while (!didHit)
            {
                yield return null;
            }

            _hitState.OnExit -= hitCallback;

            // OnHammerHit is dispatched only after the hit state exits, which ties the event to
            // the animation rather than to the tap.
            OnHammerHitPiggyBank(carrotAmountType);

            var didFinishRecoil = false;
            System.Action recoilCallback = () => { didFinishRecoil = true; };
            _recoilState.OnExit += recoilCallback;

            while (!didFinishRecoil)
            {
                yield return null;
            }

            // Listeners hear OnRecoilExit once the recoil state has exited.
            OnRecoilExit.Dispatch();
            _recoilState.OnExit -= recoilCallback;

            // The coroutine holds for one extra second before it ends.
            yield return new WaitForSeconds(1f);
        }

        private void OnPlayerTapCheck()
        {
            // Only the first tap before the result is fixed is forwarded.
            if(IsResultKnown)
            {
                return;
            }

            OnPlayerTap.Dispatch();
        }

        private float MeasureIdleStateSliderPct()
        {
            // Example: with a 90-degree range and the hammer 45 degrees from indicator 1, the
            // result is 0.5; because the angle is unsigned, overshooting indicator 1 also yields a
            // positive value.
            float current = Quaternion.Angle(_hammerRotationIndicator1.localRotation, _hammerTransform.localRotation);
            float result = current/_maxAngleRange;

            return result;
        }

        private void UpdateAimSlider()
        {
            _miniGameUI.SliderValue = MeasureIdleStateSliderPct();
        }

        private void OnHammerHitPiggyBank(CarrotAmountType carrotAmountType)
        {
            OnHammerHit.Dispatch(carrotAmountType);
        }

        protected override void CleanUpMiniGame()
        {
            // Only an interactive run owns a UI; the click handler is removed before the object is
            // destroyed.
            if(IsInteractive && _miniGameUI != null)
            {
                _miniGameUI.OnClick -= OnPlayerTapCheck;
                Destroy(_miniGameUI.gameObject);
                _miniGameUI = null;
            }

            // The hit and recoil references are fetched again on the next SetupMiniGame.
            _hitState = null;
            _recoilState = null;

            base.CleanUpMiniGame();
        }

        public void SetHammerHeight(float height)
        {
            // Only Y changes: for example, a bank at Y 2 with height 1.5 and offset -0.7 puts the
            // hammer at 2.8.
            _hammerTransform.position = new Vector3(_hammerTransform.position.x, transform.position.y + height + _piggyHeightOffset, _hammerTransform.position.z);
        }
    }
}
