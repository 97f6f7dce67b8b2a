/*
 * Base view for drop mini-games, in which an action element appears above a target and falls onto
 * it. Initialize places the element, and a coroutine then waits until the mediator marks itself
 * initialized before dispatching MiniGameInitialized. Interactive games then wait for a player tap
 * or an outside StartMiniGame call, while the others start at once. StartMiniGame plays a 0-to-1
 * tween whose callbacks move the root along a curve, fire Highlight and Event once each, and on
 * completion call FinishMiniGame. Subclasses can delay that last step by overriding
 * OnDropTweenComplete.
 */
using System.Collections;
using BoardKings.GameCamera;
using BoardKings.MiniGames.UI;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Line = BoardKings.Utils.Line;

namespace BoardKings.MiniGames.BaseDropMiniGame {
	[RequireComponent(typeof(ValueToTween))]
	public abstract class BaseDropMiniGameView : View {
		[SerializeField] private GameObject _miniGameRoot;
		[SerializeField] protected GameObject _actionElement;
		[SerializeField] private GameObject _arrowElement;
		/// <summary>
		/// Height added above the drop start position to get the point where the element appears.
		/// </summary>
		[SerializeField] private float _actionDistanceY = 2.5f;
		[SerializeField] private float _actionAnimationTime = 0.705f;
		/// <summary>
		/// Progress thresholds on the raw 0-to-1 tween value, not the curve output, at which
		/// Highlight and then Event are dispatched.
		/// </summary>
		[SerializeField] private float _highlightTimePrecent = 0.6f;
		[SerializeField] private float _eventTimePrecent = 0.705f;
		[SerializeField] private AnimationCurve _actionDropAnimationCurve = default(AnimationCurve);

		[SerializeField] private Transform _cameraLookAtPivot;
		[SerializeField] private Transform _cameraPositionPivot;

		[SerializeField] private BasicMiniGameUI _miniGameUI;

		[SerializeField] private CameraShakeData _actionShake;

		public Signal MiniGameHighlight { get; private set; }
		public Signal MiniGameEvent { get; private set; }
		public Signal MiniGameFinished { get; private set; }
		public Signal MiniGamePreFinished { get; private set; }
		public Signal MiniGameInitialized { get; private set; }
		public Signal UITapped { get; private set; }

		public bool IsInteractive { get; private set; }

		private static readonly int IdleAnimationTrigger = Animator.StringToHash("idle");
		private static readonly int AppearAnimationTrigger = Animator.StringToHash("appear");

		/// <summary>
		/// Optional top of the occupied target. When the local value is set, the drop starts from
		/// its height instead of from this object's own local position.
		/// </summary>
		protected Vector3? _occupyTopWorldPosition;
		protected Vector3? _occupyTopLocalPosition;
		protected Animator _actionElementAnimator;

		private ValueToTween _actionTween = default(ValueToTween);
		private Vector3 _startLocalPosition = default(Vector3);

		/// <summary>
		/// These make Highlight and Event fire only once per run, and StartMiniGame clears them.
		/// </summary>
		private bool _passedHighlight, _passedEvent;
		private bool _isMediatorInitialized;

		public CameraShakeData ActionShake {
			get { return _actionShake; }
		}

		public bool IsInputDisabled { get; set; }

		protected BaseDropMiniGameView() {
			MiniGameEvent = new Signal();
			MiniGameHighlight = new Signal();
			MiniGameFinished = new Signal();
			MiniGamePreFinished = new Signal();
			MiniGameInitialized = new Signal();
			UITapped = new Signal();
		}

		protected override void Awake() {
			_actionTween = gameObject.GetComponent<ValueToTween>();
			_actionTween.OnValueChanged = OnActionAnimationChanged;
			_actionTween.OnTweenComplete = OnDropTweenComplete;
		}

		public virtual void Initialize(Vector3? occupyTopWorldPosition, Vector3? occupyTopLocalPosition, bool interactive) {
			_occupyTopWorldPosition = occupyTopWorldPosition;
			_occupyTopLocalPosition = occupyTopLocalPosition;

			IsInteractive = interactive;

			ShowActionElement();

			StartCoroutine(InitializeCoro(interactive));
		}

		private IEnumerator InitializeCoro(bool interactive) {
			// Waits frame by frame until SetMediatorInitialized(true), so MiniGameInitialized is
			// never dispatched before the mediator listens for it.
			yield return StartCoroutine(WaitForMediatorInit());

			if (interactive) {
				_miniGameUI.OnClick += OnPlayerTap;
				ShowHideArrow(true);
			}

			MiniGameInitialized.Dispatch();

			if (!interactive) {
				StartMiniGame();
			}
		}

		private IEnumerator WaitForMediatorInit() {
			while (!_isMediatorInitialized) {
				yield return null;
			}
		}

		public void SetMediatorInitialized(bool value) {
			_isMediatorInitialized = value;
		}

		/// <summary>
		/// Taps during the input lock are ignored and the handler stays subscribed. The first
		/// accepted tap unsubscribes, so the game starts only once.
		/// </summary>
		private void OnPlayerTap() {
			if (IsInputDisabled) {
				return;
			}

			UITapped.Dispatch();

			StartMiniGame();
			_miniGameUI.OnClick -= OnPlayerTap;
		}

		public Line GetCameraLook() {
			return new Line {
				Point1 = _cameraPositionPivot.position,
				Point2 = _cameraLookAtPivot.position
			};
		}

		public void BorrowUI(Canvas targetCanvas) {
			_miniGameUI.PutInCanvas(targetCanvas);
		}

		private void RevertUI() {
			_miniGameUI.transform.SetParent(transform);
		}

		/// <summary>
		/// Example: with an occupy top local y of 3 and the default 2.5 distance, the root appears
		/// at (0, 5.5, 0) and later drops toward GetEndDropLocalPosition.
		/// </summary>
		private void ShowActionElement() {
			Vector3 targetLocalPosition = GetStartDropLocalPosition();
			targetLocalPosition.y += _actionDistanceY;

			InitializeGameRoot();

			_startLocalPosition = targetLocalPosition;

			_miniGameRoot.transform.localPosition = targetLocalPosition;
			_miniGameRoot.transform.localRotation = Quaternion.identity;
			_actionElementAnimator.SetTrigger(AppearAnimationTrigger);
		}

		protected virtual Vector3 GetStartDropLocalPosition() {
			Vector3 localPosition = transform.localPosition;

			if (_occupyTopLocalPosition.HasValue) {
				localPosition = new Vector3(0f, _occupyTopLocalPosition.Value.y, 0f);
			}

			return localPosition;
		}

		private void InitializeGameRoot() {
			ShowHideMiniGameRoot(true);

			// _actionElementAnimator is set only here, so the trigger calls elsewhere need
			// ShowActionElement to have run first.
			_actionElementAnimator = _actionElement.GetComponentInChildren<Animator>();
		}

		public void StartMiniGame() {
			_passedHighlight = false;
			_passedEvent = false;
			// The tap handler is unsubscribed here as well, so a start from the dice flow also
			// ends tap handling.
			_miniGameUI.OnClick -= OnPlayerTap;

			GoToIdleState();

			_actionTween.Play(0f, 1f, _actionAnimationTime);
		}

		private void GoToIdleState() {
			_actionElementAnimator.SetTrigger(IdleAnimationTrigger);

			ResetActionElement();
		}

		/// <summary>
		/// The curve maps raw progress to the blend between the start and end positions. The
		/// thresholds compare the raw value, so with the defaults Highlight fires once progress
		/// exceeds 0.6 and Event once it exceeds 0.705.
		/// </summary>
		private void OnActionAnimationChanged(float currentValue) {
			float animationValue = _actionDropAnimationCurve.Evaluate(currentValue);

			_miniGameRoot.transform.localPosition = Vector3.Lerp(_startLocalPosition, GetEndDropLocalPosition(), animationValue);

			if (!_passedHighlight && currentValue > _highlightTimePrecent) {
				MiniGameHighlight.Dispatch();
				_passedHighlight = true;
			}

			if (!_passedEvent && currentValue > _eventTimePrecent) {
				MiniGameEvent.Dispatch();
				_passedEvent = true;
			}
		}

		protected virtual Vector3 GetEndDropLocalPosition() {
			return Vector3.zero;
		}

		protected virtual void OnDropTweenComplete() {
			FinishMiniGame();
		}

		/// <summary>
		/// PreFinished goes out while the UI is still in the borrowed canvas and the root is
		/// visible, so listeners act before cleanup. Finished follows once both have been undone.
		/// </summary>
		protected void FinishMiniGame() {
			MiniGamePreFinished.Dispatch();
			ForceMiniGameCleanup();
			MiniGameFinished.Dispatch();
		}

		public void ForceMiniGameCleanup() {
			RevertUI();
			ShowHideMiniGameRoot(false);
		}

		private void ShowHideArrow(bool show) {
			_arrowElement.SetActive(show);
		}

		protected void ShowHideMiniGameRoot(bool show) {
			_miniGameRoot.SetActive(show);
		}

		/// <summary>
		/// Puts the view back in its pooled state: the root is at the origin and hidden, the arrow
		/// is hidden, the occupy positions are cleared and the game is non-interactive. OnReset
		/// lets subclasses clear their own state.
		/// </summary>
		public void Reset() {
			_miniGameRoot.transform.localPosition = Vector3.zero;
			_miniGameRoot.transform.localRotation = Quaternion.identity;
			ShowHideMiniGameRoot(false);

			ResetActionElement();

			ShowHideArrow(false);

			_occupyTopLocalPosition = null;
			_occupyTopWorldPosition = null;

			IsInteractive = false;

			OnReset();
		}

		protected virtual void OnReset() { }

		private void ResetActionElement() {
			_actionElement.transform.localPosition = Vector3.zero;
			_actionElement.transform.localRotation = Quaternion.identity;
			_actionElement.transform.localScale = Vector3.one;
		}
	}
}
