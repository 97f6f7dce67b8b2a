/*
 * Animates a number from a previous amount to a new one over time and reports each step, plus a
 * final value, through a callback. Each run is a coroutine on a shared helper object, and runs may
 * overlap. All runs add their increments to the one shared _intermediateValue. The first active
 * run seeds that total with its previous value. _runningCoroutines counts active runs for
 * IsUpdating, and the started coroutines are kept in _coroutines so that StopAllCoroutines can
 * halt them.
 */
using MideRel.Coroutines;
using MideRel.Coroutines.Yields;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Utils.GUI
{
	public class GradualUpdater
	{
		private float _delay;
		private float _duration;
		private float _updateLoopDelay;

		/// <summary>
		/// Shared running total: each run adds only its own step changes, so overlapping runs
		/// combine their changes.
		/// </summary>
		private float _intermediateValue;

		private int _runningCoroutines;

		private List<JBYieldInstruction> _coroutines = new List<JBYieldInstruction>();

		public GradualUpdater(float delay, float duration, float updateLoopDelay = 0.0f)
		{
			SetDelays(delay, duration, updateLoopDelay);
		}

		public bool IsUpdating { get { return _runningCoroutines > 0; } }

		public void SetDelays(float delay, float duration, float updateLoopDelay = 0.0f)
		{
			_delay = delay;
			_duration = duration;
			_updateLoopDelay = updateLoopDelay;
		}

		public void UpdateResourceGradually(float newValue, float previousValue, Action<float, bool> onValueChanged)
		{
			// The run is started on a shared helper object, because this plain class has no
			// component of its own to run coroutines on.
			var coroutine = JellyMonoHelper.HelperGameObject.StartJellyCoroutine(UpdateResourceGraduallyInternal(newValue, previousValue, onValueChanged));
			coroutine.StateChanged += OnCoroutineStateChanged;

			_coroutines.Add(coroutine);
		}

		public void SetValue(float value)
		{
			_intermediateValue = value;
		}

		public void StopAllCoroutines()
		{
			// Iterates over a copy because the state handler removes entries from _coroutines as
			// they stop.
			var stashcoroutines = _coroutines.ToList();

			for (int i = 0; i < stashcoroutines.Count; i++)
			{
				var runningCoroutine = stashcoroutines[i];
				runningCoroutine.Stop();
			}

			// Stopped runs never reach StopUpdating, so the active count is reset here instead.
			_runningCoroutines = 0;
		}

		private void OnCoroutineStateChanged(JBYieldInstruction coroutine, JBYieldInstruction.YieldStateType state)
		{
			switch (state)
			{
				case JBYieldInstruction.YieldStateType.Running:
					_coroutines.Add(coroutine);
					break;
				case JBYieldInstruction.YieldStateType.Paused:
					_coroutines.Remove(coroutine);
					break;
				case JBYieldInstruction.YieldStateType.Finished:
				case JBYieldInstruction.YieldStateType.Stopped:
				case JBYieldInstruction.YieldStateType.CaughtException:
					_coroutines.Remove(coroutine);
					// Terminal states also unsubscribe, so a finished coroutine no longer calls
					// back into this updater.
					coroutine.StateChanged -= OnCoroutineStateChanged;
					break;
			}
		}

		private IEnumerator UpdateResourceGraduallyInternal(float newValue, float previousValue, Action<float, bool> onValueChanged)
		{
			StartUpdating(previousValue);

			// The first callback reports the seeded previous value, or the current total when
			// other runs are already active.
			onValueChanged(_intermediateValue, false);

			var delay = _delay;
			var updateLoopDelay = _updateLoopDelay;
			var duration = _duration;

			if (delay > 0.0f)
			{
				yield return new WaitForTime(delay);
			}

			float time = 0;
			float differenceAmount = newValue - previousValue;
			float progressValue = 0f;
			float previousProgressValue = 0f;
			while (time < duration)
			{
				var addedTime = Time.deltaTime;
				// With a loop delay, time advances by exactly that amount on each step, whatever
				// the real elapsed time.
				if (updateLoopDelay > 0)
				{
					addedTime = updateLoopDelay;
					yield return new WaitForTime(updateLoopDelay);
				}

				time += addedTime;

				var timeFraction = time / _duration;
				progressValue = Mathf.Lerp(0f, differenceAmount, timeFraction);
				// Only the change since the last step is added, so other runs' contributions
				// survive. Example: going from 10 to 20 over 1 second with a loop delay of 0.25
				// adds 2.5 per step, giving 12.5, 15, 17.5 and 20.
				_intermediateValue += progressValue - previousProgressValue;
				previousProgressValue = progressValue;

				onValueChanged(_intermediateValue, false);

				yield return null;
			}

			// The final callback passes newValue itself, flagged true, rather than the accumulated
			// total.
			onValueChanged(newValue, true);

			StopUpdating();
			yield break;
		}

		private void StartUpdating(float previousEnergy)
		{
			if (_runningCoroutines <= 0)
			{
				_runningCoroutines = 0; // Just in case, who knows
				_intermediateValue = previousEnergy;
			}

			_runningCoroutines++;
		}

		private void StopUpdating()
		{
			_runningCoroutines--;
			// The clamp keeps the count non-negative after StopAllCoroutines has already reset it.
			if(_runningCoroutines < 0)
			{
				_runningCoroutines = 0;
			}
		}

	}
}
