/*
 * Drives a board avatar's on-screen movement: it places the avatar on tile stacks, animates hops
 * along a path or through world points, plays free jumps, and shows or hides a jail around it.
 * Each tile landing follows a fixed sequence. PreAnyMovementTasks releases the old stack token,
 * PreTileMovementTasks registers on the target tile's stack, and PostTileMovementTasks subscribes
 * to that token and snaps to its pivot. Every running step or jump borrows a token from
 * _animationTokens, which is what IsAnimating reports. Progress goes out through strange signals
 * and C# events, chiefly PlayerViewAnimated on each animation tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Utils.Animations;
using BoardKings.Building;
using BoardKings.Board;
using BoardKings.Utils.Tokens;
using BoardKings.Scriptables;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using BoardKings.Path;
using BoardKings.Jail;
using BoardKings.Player.AvatarInfoPanel;
using BoardKings.Player.Helpers;
using System.Linq;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Player.Base
{
	/// <summary>
	/// Acts both as a member of a tile stack and as the holder the avatar info panel anchors to.
	/// The panel anchor switches between bottom and top depending on whether others share the tile.
	/// </summary>
	public class BasePlayerView : View, ITileStackContent, IAvatarInfoPanelHolder
	{
		[Tooltip("The default stepping and landing setup of the game, (can be overriden in the each Tile Definition")]
		[SerializeField]
		private ScriptableStepAnimationData _movementAnimationData;

		[Tooltip("The default stepping animation to use for most tiles")]
		[SerializeField]
		private PlayerViewMovementAnimationType _defaultMoveAnimationType;

		/// <summary>
		/// GetMovementAnimationTypeForStep checks these in array order, and the first matching
		/// entry wins.
		/// </summary>
		[Tooltip("Assignments of specific stepping tweens to specific tiles and stepping-types")]
		[SerializeField]
		private PlayerStepDataToTileAssignment[] _tileMovementAnimationAssignments;

		[SerializeField]
		private GameObject _jailAnimationPrefab;

		[SerializeField]
		private Transform _jailCameraPositionMarker;

		[SerializeField]
		private Transform _modelNode;

		[SerializeField]
		private AnimationCurve _jumpCurve;

		[SerializeField]
		private Jumper _jumper;

		/// <summary>
		/// Height of TopPivot above the base while the jail is showing; it replaces the model's own
		/// top offset.
		/// </summary>
		[SerializeField]
		private float _jailHeight = 1f;
		
		/// <summary>
		/// Peak height that _jumpCurve scales and adds to the jump path in PlayerJumpAnimation.
		/// </summary>
		[SerializeField]
		private float _maxJumpYValue = 5f;

		/// <summary>
		/// The jump lerp advances by deltaTime divided by this value each frame.
		/// </summary>
		[SerializeField]
		private float _jumpDuration = 0.5f;

		/// <summary>
		/// Each running step or jump borrows one token and returns it when done; IsAnimating is
		/// true while any token is out.
		/// </summary>
		private TokenManager _animationTokens = new TokenManager();
		/// <summary>
		/// Path index of the tile the avatar is on, or null once it has jumped off the board.
		/// </summary>
		private int? _currentPathTileIndex;
		/// <summary>
		/// Set from the model in ApplyAvatar; only its y is used, applied along transform.up, for
		/// TopPivot.
		/// </summary>
		private Vector3 _topPivotOffset;
		/// <summary>
		/// Membership in the current tile's stack; it supplies the pivot position and raises the
		/// events PostTileMovementTasks subscribes to. Null while detached.
		/// </summary>
		private ITileStackToken _currentStackToken;
		private JailAnimationView _jailAnimationView;

		/// <summary>
		/// Data of the step now in flight, passed to PlayerStepAnimationFinished when that hop
		/// lands.
		/// </summary>
		private PlayerStepAnimationData _currentStepAnimationData;
		private bool _isMoving;

		public BasePlayerView()
			: base()
		{
			FinishedMoveSignal = new Signal();
			PlayerSteppedSignal = new Signal<PlayerStepMoveData>();
			PlayerSteppedWorldSignal = new Signal<PlayerWorldPositionStepMoveData>();
			PoolAvatar = new Signal<GameObject>();
			SteppedOnAnotherAvatarSignal = new Signal<BasePlayerView>();
		}

		public event Action AvatarPanelHidden;
		public event Action AvatarPanelShown;
		public event Action PlayerViewAnimated;
		public event Action AvatarPanelAnchorUpdated;
		public event Action<int?, int?> TileChanged;
		public event Action<PlayerStepAnimationData> PlayerStepAnimationFinished;
		public JailAnimationView JailAnimationView { get { return _jailAnimationView; } }
		protected ITileStackToken CurrentStackToken { get { return _currentStackToken; } }
		public GameObject AvatarModel { get; private set; }
		public Signal FinishedMoveSignal { get; private set; }
		public Signal<PlayerStepMoveData> PlayerSteppedSignal { get; private set; }
		public Signal<PlayerWorldPositionStepMoveData> PlayerSteppedWorldSignal { get; private set; }
		public Signal<GameObject> PoolAvatar { get; private set; }
		public Signal<BasePlayerView> SteppedOnAnotherAvatarSignal { get; private set; }
		/// <summary>
		/// A stacked avatar anchors the panel at the top with radius 0.5; an avatar alone on the
		/// tile uses 0.7 from the bottom.
		/// </summary>
		public float AvatarPanelPivotDistanceRadius { get { return AvatarPanelAnchor == AvatarPanelAnchorType.BottomOrigin ? 0.7f : 0.5f; } }
		/// <summary>
		/// Midpoint between base and top; e.g. a base at y 0 and a top at y 2 gives y 1.
		/// </summary>
		public Vector3 AvatarPanelPivotOrigin { get { return BottomPivot + (TopPivot - BottomPivot) * 0.5f; } }

		public void SetAvatarPanelPivot(AvatarPanelAnchorType anchor)
		{
			AvatarPanelAnchor = anchor;
			AvatarPanelAnchorUpdated.SafeInvoke();
		}

		public AvatarPanelAnchorType AvatarPanelAnchor { get; private set; }

		public Vector3 TopPivot
		{
			get
			{
				// While jailed, the fixed jail height replaces the model height, so the top pivot
				// matches the jail rather than the avatar.
				if (IsJailShowing)
				{
					return BottomPivot + transform.up * _jailHeight;
				}
				return BottomPivot + transform.up * _topPivotOffset.y;
			}
		}

		public Vector3 BottomPivot { get { return transform.position; } }

		public bool IsAnimating
		{
			get { return _animationTokens.BorrowedTokenCount > 0; }
		}

		/// <summary>
		/// Places the avatar on a tile at once, with no animation. It joins that tile's stack,
		/// faces along the tile, records the index and then runs the normal post-landing wiring.
		/// </summary>
		public void SetupPositionOnTile(int index, IViewTile tile, IPathTileStackManager pathTileStackManager)
		{
			if (_isMoving)
				JalsaVio.Log("Player's position has been hard setted while moving", LogLevelType.Warn);

			var stepMoveData = new PlayerStepMoveData {PathTileIndex = index, Tile = tile};
			PreTileMovementTasks(stepMoveData, pathTileStackManager);

			// Placed first at the pivot's target; PostTileMovementTasks below then moves it to the
			// pivot's current position.
			WorldPosition = _currentStackToken.Pivot.TargetPosition;
			transform.forward = tile.Forward;

			PlayerViewAnimated.SafeInvoke();

			// TileChanged fires here with the old and new index before the field is updated.
			SetCurrentPathTileIndex(index);
			PostTileMovementTasks();
		}

		public void SetupPositionInWorld(Vector3 newPosition)
		{
			WorldPosition = newPosition;
		}

		public Vector3 WorldPosition 
		{ 
			get
			{
				return transform.position;
			}
			// Keeps a showing jail on the avatar. Every position change, including stack pivot
			// moves, goes through this setter.
			protected set
			{
				transform.position = value;
				if (IsJailShowing)
					CachedJailAnimationView.SetPositionAndRotation(value, transform.rotation);
			} 
		}

		public bool IsJailShowing 
		{
			get
			{
				// Reads the field rather than CachedJailAnimationView, so this query does not
				// create a jail instance.
				return _jailAnimationView != null ? CachedJailAnimationView.IsJailShowing : false;
			}
		}

		public void ShowJail(bool skipAnimation, Action onEnd = null)
		{
			ToggleJail(true, skipAnimation, onEnd);
		}

		public void HideJail()
		{
			HideJail(null);
		}

		public void HideJail(Action onEnd)
		{
			// Reading CachedJailAnimationView here takes a jail from the pool if none exists yet.
			if (CachedJailAnimationView.IsJailShowing)
				ToggleJail(false, false, onEnd);
		}

		public void HideJailInstant()
		{
			ToggleJail(false, true);
		}

		/// <summary>
		/// Fetches a jail view from the pool on first use and parents it to this view's parent
		/// rather than to the avatar, so the WorldPosition setter is what moves it.
		/// </summary>
		private JailAnimationView CachedJailAnimationView
		{
		 	get
			{
				if (_jailAnimationView == null)
					_jailAnimationView = FastPoolManager.GetPool(_jailAnimationPrefab, true).FastInstantiate<JailAnimationView>(transform.parent);

				return _jailAnimationView;
			}
		}
			
		private void ToggleJail(bool isShowJail, bool skipAnimation = false, Action onEnd = null)
		{
			// The avatar's current world position serves as the jail's anchor.
			var stackPivotHeight = WorldPosition;
			CachedJailAnimationView.ToggleJail(stackPivotHeight, transform.rotation, isShowJail, skipAnimation, onEnd);

			// Showing the jail re-registers the avatar on the same stack, with true as the third
			// argument, then reruns the post-landing wiring, which resets position and panel
			// anchor. This needs a current stack token.
			if (isShowJail)
			{
				var stack = _currentStackToken.Stack;
				PreAnyMovementTasks();
				stack.RegisterToStack(this, out _currentStackToken, true);
				PostTileMovementTasks();
			}
		}

		public void MovePlayerByTiles(TileMovementContext tileMovementContext, float speed = 1f, Action onEnd = null)
		{
			StartCoroutine(MovePlayerWithContextCoroutine(tileMovementContext, speed, onEnd));
		}

		public void MovePlayerByWorldPoints(PlayerWorldPositionMoveData moveData)
		{
			StartCoroutine(MovePlayerByWorldPositionCoroutine(moveData));
		}
			
		/// <summary>
		/// Leaves the board before the jump starts: the stack token is released and the tile index
		/// is cleared, so TileChanged fires with null. The returned promise dispatches when the
		/// jump ends.
		/// </summary>
		public IPromise JumpPlayerToPosition(Vector3 placeToJumpFrom, Vector3 placeToJumpTo, Vector3 targetScale, Vector3? forward = null)
		{
			var promise = new Promise();

			PreAnyMovementTasks();
			SetCurrentPathTileIndex(null);

			StartCoroutine(PlayerJumpAnimation(placeToJumpFrom, placeToJumpTo, targetScale, promise.Dispatch, forward));
			return promise;
		}

		/// <summary>
		/// Arcs from start to target while blending scale. The first half rises from the start
		/// height and the second half descends toward the target height, both shaped by _jumpCurve.
		/// </summary>
		private IEnumerator PlayerJumpAnimation(Vector3 placeToJumpFrom, Vector3 placeToJumpTo, Vector3 targetScale, Action onEnd, Vector3? forward = null)
		{
			_isMoving = true;
			var animationToken = _animationTokens.GetToken();
			var animationLerpValue = 0f;

			// Vector3.zero means the jump starts from the current position.
			var startingPos = placeToJumpFrom == Vector3.zero ? transform.position : placeToJumpFrom;
			var startingScale = transform.localScale;

			if (forward != null)
				transform.forward = forward.Value;

			// Runs until the lerp value passes 1. Vector3.Lerp clamps its factor, so on the last
			// frame the horizontal position and the scale equal the target.
			while (animationLerpValue <= 1)
			{
				// E.g. with _jumpDuration 0.5 and 1/60 s frames, each frame adds about 0.033, so a
				// jump takes about 30 frames.
				animationLerpValue += Mathf.Clamp01(Time.deltaTime / _jumpDuration);
				var newPos = Vector3.Lerp(startingPos, placeToJumpTo, animationLerpValue);
				// Before the midpoint the curve is read upward from 0 to 1 above the start height.
				// After it, the curve is read back down from 1 above the target height; e.g. at
				// 0.75 it is read at 0.5.
				if (animationLerpValue < 0.5f)
					newPos.y = startingPos.y + _maxJumpYValue * _jumpCurve.Evaluate(animationLerpValue / 0.5f);
				else
					newPos.y = placeToJumpTo.y + _maxJumpYValue * _jumpCurve.Evaluate(1 - (animationLerpValue - 0.5f) / 0.5f);
				transform.position = newPos;
				transform.localScale = Vector3.Lerp(startingScale, targetScale, animationLerpValue);
				yield return null;
			}

			// The token is returned before onEnd, so this jump no longer counts toward IsAnimating
			// when onEnd runs.
			_animationTokens.ReturnToken(animationToken);
			onEnd.SafeInvoke();
			_isMoving = false;
		}

		/// <summary>
		/// Registers on the target tile's stack first, so the jump can aim at the pivot's target
		/// position. On landing it fires the move signals and the post-landing wiring, then
		/// resolves the promise.
		/// </summary>
		public IPromise JumpFromWorldToTile(Vector3 fromWorldPosition, ITileStepData targetTileStepData, IPathTileStackManager tileStackManager, Vector3 targetScale)
		{
			var promise = new Promise();

			PreTileMovementTasks(targetTileStepData, tileStackManager);
			StartCoroutine(PlayerJumpAnimation(fromWorldPosition, _currentStackToken.Pivot.TargetPosition, targetScale, () =>
			{
				PlayerViewAnimated.SafeInvoke();
				FinishedMoveSignal.Dispatch();
				PostTileMovementTasks();
				promise.Dispatch();
			}));
			return promise;
		}
			
		/// <summary>
		/// Only releases the stack token; the tile index and position stay as they are.
		/// </summary>
		public void DetachFromBoard()
		{
			PreAnyMovementTasks();
		}

		private void SetCurrentPathTileIndex(int? pathTileIndex)
		{
			TileChanged.SafeInvoke(_currentPathTileIndex, pathTileIndex);
			_currentPathTileIndex = pathTileIndex;
		}

		/// <summary>
		/// Unsubscribes before releasing, so the old stack can no longer move this avatar or change
		/// its anchor. Does nothing when already detached.
		/// </summary>
		private void PreAnyMovementTasks()
		{
			if (_currentStackToken != null)
			{
				_currentStackToken.PivotPositionChanged -= OnStackPivotPositionChanged;
				_currentStackToken.StackPivotCountChanged -= OnCurrentStackPivotCountChange;
				_currentStackToken.Release();
				_currentStackToken = null;
			}
		}

		/// <summary>
		/// Must be followed by PostTileMovementTasks once the avatar arrives. Until then the avatar
		/// is registered but does not listen to the stack's events.
		/// </summary>
		private void PreTileMovementTasks(ITileStepData tileStepData, IPathTileStackManager tileStackManager)
		{
			PreAnyMovementTasks();

			var stack = tileStackManager.GetStackForPathTile(tileStepData);
			stack.RegisterToStack(this, out _currentStackToken, false);

			// Throws when registration produced no token, naming the path index.
			if (_currentStackToken == null)
				throw new Exception("Could not find stack for tile: " + tileStepData.PathTileIndex);
		}

		/// <summary>
		/// Needs a current token. Snaps to the pivot's current position, then picks the panel
		/// anchor. More than one registered member means the tile is shared, which also raises
		/// SteppedOnAnotherAvatarSignal.
		/// </summary>
		private void PostTileMovementTasks()
		{
			_currentStackToken.PivotPositionChanged += OnStackPivotPositionChanged;
			_currentStackToken.StackPivotCountChanged += OnCurrentStackPivotCountChange;

			WorldPosition = _currentStackToken.Pivot.CurrentPosition;

			var isAvatarStackedUpWithOthers = _currentStackToken.Stack.RegisteredStackMembersCount > 1;
			var newAnchor = isAvatarStackedUpWithOthers ? AvatarPanelAnchorType.TopOrigin : AvatarPanelAnchorType.BottomOrigin;
			SetAvatarPanelPivot(newAnchor);

			if (isAvatarStackedUpWithOthers)
				SteppedOnAnotherAvatarSignal.Dispatch(this);
		}

		/// <summary>
		/// Re-chooses the anchor from the pivot count when the stack changes size, using the same
		/// rule as PostTileMovementTasks.
		/// </summary>
		private void OnCurrentStackPivotCountChange(int pivotCount)
		{
			var newAnchor = pivotCount > 1 ? AvatarPanelAnchorType.TopOrigin : AvatarPanelAnchorType.BottomOrigin;
			SetAvatarPanelPivot(newAnchor);
		}

		/// <summary>
		/// Looks up the type in the default scriptable data and throws when it has no entry.
		/// </summary>
		private PlayerStepAnimationData GetDefaultMovementAnimationDataByType(PlayerViewMovementAnimationType animationType)
		{
			var animationData = _movementAnimationData[animationType];
			if (animationData == null)
				throw new NotSupportedException("No suitable animation data of type: " + animationType);

			return animationData;
		}
			
		/// <summary>
		/// Picks the style for one path step. It scans the assignments in order and returns the
		/// first one whose step kind (landing or passing), board kind and building or cop condition
		/// fit, and whose Only-If filters do not exclude it. If none fits, it returns Normal.
		/// </summary>
		private PlayerViewMovementAnimationType GetMovementAnimationTypeForStep(TileMovementContext movementContext, int stepIndex, bool isLanding)
		{
			var moveData = movementContext.PlayerMoveData.Steps[stepIndex];
			var buildingData = movementContext.BoardModel.GetAttachedBuilding(moveData.PathTileIndex).BuildingData;

			var isBuildingDestroyed = BuildingUtils.IsDestroyed(buildingData);
			var isBuildingDamaged = buildingData.IsDamaged;
			var isOnMingleBoard = moveData.MingleTileType != null;
			var isStealOff = movementContext.StealModel.RollsToUnlock == 0;
			var isLandmark = buildingData.LandmarkId != null;

			for (int i = 0; i < _tileMovementAnimationAssignments.Length; i++)
			{
				var animationAssignment = _tileMovementAnimationAssignments[i];

				var isValidAction = isLanding && animationAssignment.Landing || !isLanding && animationAssignment.Passby;
				var meetsBuildingRequirements = false;

				// A cop on the tile satisfies entries flagged WhenTileHasCop; otherwise the
				// entry's building type must equal the step's.
				if (moveData.HasCop && animationAssignment.WhenTileHasCop)
					meetsBuildingRequirements = true;
				else if (animationAssignment.BuildingType == moveData.BuildingType)
					meetsBuildingRequirements = true;

				// OnlyIfStealIsActive entries are used only when StealModel.RollsToUnlock is 0.
				if (!isStealOff && animationAssignment.OnlyIfStealIsActive)
					continue;

				if (isBuildingDestroyed && animationAssignment.OnlyIfBuildingNotDestroyed)
					continue;

				if (isBuildingDamaged && animationAssignment.OnlyIfBuildingNotDamaged)
					continue;

				if (!isLandmark && animationAssignment.OnlyIfLandmark)
					continue;

				// On the mingle board, a matching mingle tile type or the building condition is
				// enough, but an empty building lot never matches.
				if (isOnMingleBoard && animationAssignment.OnMingleBoard)
				{
					var meetsMingleBoardRequirements = animationAssignment.MingleTileType == moveData.MingleTileType.Value;
					var isEmpty = buildingData != null && buildingData.Type == BuildingType.Empty;

					if (meetsMingleBoardRequirements || meetsBuildingRequirements)
					{
						if (isValidAction && !isEmpty)
							return animationAssignment.AnimationType;
					}
				}
				else if (!isOnMingleBoard && animationAssignment.OnLocalBoard)
				{
					if (meetsBuildingRequirements)
					{
						if (isValidAction)
							return animationAssignment.AnimationType;
					}
				}
			}
			return PlayerViewMovementAnimationType.Normal;
		}

		/// <summary>
		/// When the board has StepData for this tile index, it overrides the default scriptable
		/// data; the chosen type indexes whichever data is used.
		/// </summary>
		private PlayerStepAnimationData GetMovementAnimationDataForStep(TileMovementContext tileMovementContext, int stepIndex, bool isLanding)
		{
			var animationType = GetMovementAnimationTypeForStep(tileMovementContext, stepIndex, isLanding);
			var customData = default(ScriptableStepAnimationData);
			var tileIndex = tileMovementContext.PlayerMoveData.Steps[stepIndex].PathTileIndex;

			// The index must fall within PathTiles; otherwise the defaults apply.
			if(tileMovementContext.BoardModel != null && tileMovementContext.BoardModel.PathTiles != null && tileMovementContext.BoardModel.PathTiles.Count > tileIndex)
				customData = tileMovementContext.BoardModel.PathTiles[tileIndex].StepData;

			return customData == null ? GetDefaultMovementAnimationDataByType(animationType) : customData[animationType];
		}

		private void OnStackPivotPositionChanged(Vector3 worldPosition)
		{
			WorldPosition = worldPosition;
		}

		/// <summary>
		/// Hops through each step in turn, waiting for each jump to finish. With no steps it ends
		/// at once, without dispatching FinishedMoveSignal or calling onEnd.
		/// </summary>
		private IEnumerator MovePlayerWithContextCoroutine(TileMovementContext tileMovementContext, float playbackSpeed, Action onEnd)
		{
			var moveData = tileMovementContext.PlayerMoveData;
			if (moveData.Steps.Count <= 0)
				yield break;

			_isMoving = true;

			transform.forward = moveData.Steps[0].Tile.Forward;

			// Styles for all steps are resolved before any hop starts; only the step marked
			// IsLastStep counts as a landing.
			var animationDataByStepIndex = new PlayerStepAnimationData[moveData.Steps.Count];
			for (int moveIndex = 0; moveIndex < moveData.Steps.Count; moveIndex++)
				animationDataByStepIndex[moveIndex] = GetMovementAnimationDataForStep(tileMovementContext, moveIndex, moveData.Steps[moveIndex].IsLastStep);

			for (int moveIndex = 0; moveIndex < moveData.Steps.Count; moveIndex++)
			{
				var stepData = moveData.Steps[moveIndex];
				var animationToken = _animationTokens.GetToken();
				var toTile = tileMovementContext.BoardModel.PathTiles[stepData.PathTileIndex];
				var direction = Quaternion.LookRotation(toTile.Forward, toTile.Up);

				// Joins the destination stack before jumping, so the target pivot position is
				// known; OnJumpLanded then finishes the wiring.
				PreTileMovementTasks(tileMovementContext.PlayerMoveData.Steps[moveIndex], tileMovementContext.PathTileStackManager);

				_currentStepAnimationData = animationDataByStepIndex[moveIndex];
				// Yielding the coroutine returned by JumpToTile waits for the Jumper's animation
				// to complete.
				yield return JumpToTile(_currentStepAnimationData, _currentStackToken.Pivot.TargetPosition, direction, toTile.DistanceFromPreviousTile, playbackSpeed, OnJumpLanded);

				transform.rotation = direction;
				// The index updates only after landing, so TileChanged fires once per tile
				// reached.
				SetCurrentPathTileIndex(stepData.PathTileIndex);

				_animationTokens.ReturnToken(animationToken);
				PlayerViewAnimated.SafeInvoke();
				PlayerSteppedSignal.Dispatch(stepData);
			}

			_isMoving = false;
			FinishedMoveSignal.Dispatch();
			onEnd.SafeInvoke();
		}

		/// <summary>
		/// Hops through free world points with the default style at speed 1. No stacks or tile
		/// index are touched, and OnSimpleJumpLanded skips the stack wiring. Unlike the tile
		/// version, empty input still dispatches FinishedMoveSignal.
		/// </summary>
		private IEnumerator MovePlayerByWorldPositionCoroutine(PlayerWorldPositionMoveData moveData)
		{
			if (moveData.Steps.Count <= 0)
			{
				FinishedMoveSignal.Dispatch();
				yield break;
			}

			_isMoving = true;
			transform.rotation = moveData.StartRotation;

			for (int moveIndex = 0; moveIndex < moveData.Steps.Count; moveIndex++)
			{
				var step = moveData.Steps[moveIndex];
				var animationToken = _animationTokens.GetToken();

				_currentStepAnimationData = GetDefaultMovementAnimationDataByType(_defaultMoveAnimationType);
				yield return JumpToTile(_currentStepAnimationData, 
					step.StepPosition + step.PositionOffset, 
					step.Direction,
					step.DistanceToMove,
					1f, 
					OnSimpleJumpLanded);

				transform.rotation = step.Direction;

				_animationTokens.ReturnToken(animationToken);
				PlayerViewAnimated.SafeInvoke();
				PlayerSteppedWorldSignal.Dispatch(step);
			}

			_isMoving = false;
			FinishedMoveSignal.Dispatch();

		}
			
		/// <summary>
		/// Runs the Jumper's animation as a child coroutine; its ticks are forwarded to
		/// PlayerViewAnimated through OnJumpTicked.
		/// </summary>
		private YieldInstruction JumpToTile(PlayerStepAnimationData stepData, Vector3 finalPosition, Quaternion direction, float distanceFromPreviousTile, float playbackSpeed, Action onLand)
		{
			return StartCoroutine(_jumper.AnimateToTile(stepData, finalPosition, direction, distanceFromPreviousTile, playbackSpeed, OnJumpTicked, onLand));
		}

		public void OnJumpTicked()
		{
			PlayerViewAnimated.SafeInvoke();
		}

		public void OnSimpleJumpLanded()
		{
			PlayerStepAnimationFinished.SafeInvoke(_currentStepAnimationData);
			PlayerViewAnimated.SafeInvoke();
		}

		/// <summary>
		/// Completes the stack wiring that PreTileMovementTasks began for the tile just reached.
		/// </summary>
		public void OnJumpLanded()
		{
			PlayerStepAnimationFinished.SafeInvoke(_currentStepAnimationData);
			PlayerViewAnimated.SafeInvoke();
			PostTileMovementTasks();
		}

		public Transform GetJailCameraMarkerTransform()
		{
			return _jailCameraPositionMarker;
		}

		public void ShowHide(bool isShown)
		{
			gameObject.SetActive(isShown);
		}

		/// <summary>
		/// Swaps the displayed model. The previous one goes out through PoolAvatar, then the new
		/// one is parented under _modelNode with its local transform kept. Passing null clears
		/// AvatarModel but keeps the old top offset.
		/// </summary>
		public void ApplyAvatar(GameObject avatarModelInstance)
		{
			if (AvatarModel != null)
				PoolAvatar.Dispatch(AvatarModel);

			AvatarModel = avatarModelInstance;

			if(avatarModelInstance != null)
			{
				var modelTransform = avatarModelInstance.transform;
				modelTransform.SetParent(_modelNode, false);

				_topPivotOffset = PlayerAvatarModelHelper.GetModelTopPivotOffset(modelTransform);
			}
		}

		/// <summary>
		/// One rule for choosing a step animation; GetMovementAnimationTypeForStep shows how its
		/// flags combine.
		/// </summary>
		[Serializable]
		public class PlayerStepDataToTileAssignment
		{
			public PlayerViewMovementAnimationType AnimationType;

			[Header("When/Where?")]
			public BuildingType BuildingType;
			public MingleTileType MingleTileType;
			public bool WhenTileHasCop;

			public bool OnlyIfStealIsActive;

			public bool OnlyIfBuildingNotDestroyed;

			public bool OnlyIfBuildingNotDamaged;

			public bool OnlyIfLandmark;

			[Header("Board types")]
			public bool OnLocalBoard;
			public bool OnMingleBoard;

			[Header("Step types")]
			public bool Landing;
			public bool Passby;
		}
	}
}
