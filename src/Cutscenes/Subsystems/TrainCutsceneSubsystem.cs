/*
 * Drives train arrivals and departures during a cutscene by dispatching train system signals and,
 * when asked, polling until the train reports Idle. The wait uses the _trainIsMoving flag, which a
 * listener on TrainSystemAnimatingSignal clears before detaching itself. OnSubsystemInitialized
 * builds the cached poll object that the wait loop yields.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;
using BoardKings.TrainSystem;
using MideRel.Extensions;
using BoardKings.Cutscenes.Action;

namespace BoardKings.Cutscenes.Subsystems
{
    public class TrainCutsceneSubsystem : BaseCutsceneSubsystem, ITrainCutsceneSubsystem
    {

		/// <summary>
		/// Seconds between checks of _trainIsMoving; a train that goes idle at 1.2 s is noticed at
		/// the 1.5 s check.
		/// </summary>
		private const float WAIT_FOR_TRAIN_CHECK_FREQUENCY = 0.5f;

		[Inject] public ITrainSystemService TrainSystemService { get; private set; }

		public override GeneralCutsceneActionType CutsceneSubsystemType { get { return GeneralCutsceneActionType.TrainAction; } }

		private bool _trainIsMoving;
		private WaitForSeconds _waitForCheckTrain;

		protected override void OnSubsystemInitialized()
		{
			// A single WaitForSeconds is reused for every poll rather than allocated per check.
			_waitForCheckTrain = new WaitForSeconds(WAIT_FOR_TRAIN_CHECK_FREQUENCY);

			base.OnSubsystemInitialized();
		}

		public override IEnumerator HandleCutsceneAction(CutsceneActionBase action)
		{
			var trainAction = action as TrainCutsceneAction;
			// Busy calls and non-train actions are dropped.
			if (trainAction == null || IsWorking)
			{
				yield break;
			}

			yield return HandleTrainAction(trainAction);
		}

		private IEnumerator HandleTrainAction(TrainCutsceneAction trainAction)
		{
			IsWorking = true;

			switch (trainAction.TrainActionType)
			{
				case TrainCutsceneActionType.ArriveLocal:
					// Each case passes its signal as a delegate so that HandleTrainMoveAction can
					// subscribe before the signal fires.
					yield return HandleTrainMoveAction(trainAction.ShouldWait, () => TrainSystemService.TrainEnterLocalBoardStation.Dispatch(trainAction.Direction, trainAction.SpeedType));
					break;
				case TrainCutsceneActionType.DepartLocal:
					yield return HandleTrainMoveAction(trainAction.ShouldWait, () => TrainSystemService.FinallyDepartTrainFromLocalBoard.Dispatch());
					break;
				default:
					break;
			}

			IsWorking = false;
		}

		private IEnumerator HandleTrainMoveAction(bool shouldWait, System.Action dispatchMoveSignal)
		{
			// Set and subscribe before dispatching so an Idle report raised during the dispatch is
			// not missed.
			bool haveToWaitForTrain = shouldWait;
			if (shouldWait)
			{
				_trainIsMoving = true;
				TrainSystemService.TrainSystemAnimatingSignal.AddListener(OnTrainSystemAnimating);
			}

			dispatchMoveSignal.SafeInvoke();

			// Without a wait nothing was subscribed, so the coroutine ends right after the
			// dispatch.
			if (!haveToWaitForTrain)
			{
				yield break;
			}
			while (_trainIsMoving)
			{
				yield return _waitForCheckTrain;
			}
		}

		private void OnTrainSystemAnimating(TrainMovementData movementData)
		{
			// Movement reports other than Idle keep the wait going.
			if (movementData.TrainMode != TrainModeType.Idle)
			{
				return;
			}

			_trainIsMoving = false;
			// The listener detaches on the first Idle report, so the next waited move starts with
			// a fresh subscription.
			TrainSystemService.TrainSystemAnimatingSignal.RemoveListener(OnTrainSystemAnimating);
		}
    }
}
