/*
 * Runs the camera steps of a cutscene as coroutines. Each action is cast to its camera subtype,
 * dispatched to the game camera service as a signal, and optionally waited on. A wait sets the
 * shared _cameraIsMoving flag, registers a one-shot listener on the matching finished signal that
 * clears the flag, dispatches, and then polls the flag. Only one camera action is handled at a
 * time, and IsWorking stays raised for the whole handling.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Cutscenes.Action;

namespace BoardKings.Cutscenes.Subsystems
{
    public class CameraCutsceneSubsystem : BaseCutsceneSubsystem, ICameraCutsceneSubsystem, Game.DisplayManager.IDisplayBorrower
    {
		/// <summary>
		/// Poll interval in seconds for pans, follows, resets, and moves that have no Duration.
		/// </summary>
		private const float DEFAULT_WAIT_FOR_CAMERA = 1f;

		[Inject] public IGameCameraService GameCameraService { get; private set; }
		[Inject] public Game.DisplayManager.IDisplayManager DisplayManager { get; private set; }

		public override GeneralCutsceneActionType CutsceneSubsystemType { get { return GeneralCutsceneActionType.CameraAction; } }

		/// <summary>
		/// Shared by all handlers. It is set to true at each waited dispatch and cleared only by
		/// the one-shot listeners below.
		/// </summary>
		private bool _cameraIsMoving = false;

        public override IEnumerator HandleCutsceneAction(CutsceneActionBase action)
        {
			var cameraAction = action as CameraCutsceneActionBase;
			// An action arriving while another camera action is running is dropped, not queued.
			if (cameraAction == null || IsWorking)
            {
                yield break;
            }

			yield return HandleCameraAction(cameraAction);
        }

		private IEnumerator HandleCameraAction(CameraCutsceneActionBase cameraAction)
		{
			// IsWorking stays true across the nested coroutine so that concurrent calls are
			// rejected; an unknown action type falls through and just clears it again.
			IsWorking = true;
			switch (cameraAction.CameraActionType)
			{
				case CameraActionType.MoveCamera:
					yield return HandleMoveCamera(cameraAction, cameraAction.ShouldWait);
					break;
				case CameraActionType.PanCamera:
					yield return HandlePanCamera(cameraAction, cameraAction.ShouldWait);
					break;
				case CameraActionType.ResetCamera:
					yield return HandleCameraReset(cameraAction, cameraAction.ShouldWait);
					break;
				case CameraActionType.CameraFollow:
					yield return HandleCameraFollow(cameraAction, cameraAction.ShouldWait);
					break;
				default:
					break;
			}
			IsWorking = false;
		}

		private IEnumerator HandleMoveCamera(CameraCutsceneActionBase cameraAction, bool shouldWait)
		{
			var moveCameraAction = cameraAction as MoveCameraCutsceneAction;
			if (moveCameraAction == null || moveCameraAction.MoveCameraData == null)
            {
                yield break;
            }

			var moveData = moveCameraAction.MoveCameraData;
			// Immediate moves are never waited on, even when the action asks to wait.
			bool useWait = !moveData.Immediate && shouldWait;

			if (useWait)
			{
				// The flag and listener are set before the dispatch so a finish reported during
				// Dispatch is not missed; in that case the loop in WaitForCamera never yields.
				_cameraIsMoving = true;
				GameCameraService.MoveCameraFinished.AddOnce(() => _cameraIsMoving = false);
			}

			GameCameraService.MoveCameraToPosition.Dispatch(moveCameraAction.MoveCameraData);

			if (useWait)
			{
				// Polls at the move's own duration. For example, with Duration 2 and a move that
				// ends at 2.3 s, the coroutine resumes after 4 s.
				yield return WaitForCamera(moveCameraAction.MoveCameraData.Duration ?? DEFAULT_WAIT_FOR_CAMERA);
			}
		}

		private IEnumerator HandlePanCamera(CameraCutsceneActionBase cameraAction, bool shouldWait)
		{
			var panCameraAction = cameraAction as PanCameraCutsceneAction;
			if (panCameraAction == null)
			{
				yield break;
			}

			if (shouldWait)
			{
				_cameraIsMoving = true;
				// Pans are waited on through CameraFollowingStopped, not MoveCameraFinished.
				GameCameraService.CameraFollowingStopped.AddOnce(() => _cameraIsMoving = false);
			}

			GameCameraService.PanCameraToPosition.Dispatch(panCameraAction.LookAt);

			if (shouldWait)
			{
				yield return WaitForCamera(DEFAULT_WAIT_FOR_CAMERA);
			}

		}

		private IEnumerator HandleCameraFollow(CameraCutsceneActionBase cameraAction, bool shouldWait)
		{
			var cameraFollowAction = cameraAction as CameraFollowCutsceneAction;
			if(cameraFollowAction == null)
			{
				yield break;
			}

			var objectToFollow = cameraFollowAction.ObjectToFollow;
			// A bunny id takes precedence over ObjectToFollow. The null check below sees the
			// displayer's transform only if UseDisplayer has run the callback by then.
			if (cameraFollowAction.BunnyToFollow.HasValue)
			{
				DisplayManager.UseDisplayer<DependencyBunnies.IDependencyBunniesDisplayer>(this,
					displayer => objectToFollow = displayer.GetBunnyTransform(cameraFollowAction.BunnyToFollow.Value));
			}
			if (objectToFollow == null)
			{
				yield break;
			}

			if (shouldWait)
			{
				_cameraIsMoving = true;
				GameCameraService.CameraFollowingStopped.AddOnce(() => _cameraIsMoving = false);
			}

			GameCameraService.StartCameraFollow.Dispatch(objectToFollow);

			// The follow duration is waited out whether or not the action asks to wait; the flag
			// poll runs only when it does.
			yield return new WaitForSeconds(cameraFollowAction.FollowDuration);

			if (shouldWait)
			{
				yield return WaitForCamera(DEFAULT_WAIT_FOR_CAMERA);
			}
		}

		private IEnumerator HandleCameraReset(CameraCutsceneActionBase cameraAction, bool shouldWait)
		{
			var resetAction = cameraAction as ResetCameraCutsceneAction;
			if (resetAction == null)
			{
				yield break;
			}
			// Immediate resets end here with no wait, regardless of shouldWait.
			if (resetAction.Immediate)
			{
				GameCameraService.ResetCameraToDefaultPositionImmediate.Dispatch();
				yield break;
			}

			if (shouldWait)
			{
				_cameraIsMoving = true;
				GameCameraService.ResetCameraToDefaultFinished.AddOnce(() => _cameraIsMoving = false);
			}

			GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

			if (shouldWait)
			{
				yield return WaitForCamera(DEFAULT_WAIT_FOR_CAMERA);
			}
		}

		private IEnumerator WaitForCamera(float expectedDuration)
		{
			// Checks the flag before each sleep, so a flag that is already cleared returns at
			// once; otherwise the wait lasts a whole number of expectedDuration steps.
			while (_cameraIsMoving)
			{
				yield return new WaitForSeconds(expectedDuration);
			}
		}
    }
}
