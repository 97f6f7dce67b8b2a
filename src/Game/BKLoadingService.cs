using System;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Game
{
	/// <summary>
	/// Combines several registered progress sources into one weighted value between 0 and 1, keyed
	/// by a type argument rather than an instance.
	/// </summary>
	public class BKLoadingService : IBKLoadingService
	{
		/// <summary>
		/// THe mapping between the registered progress updaters and their respective weight
		/// </summary>
		private readonly Dictionary<Type, int> _progressUpdaterWeights;

		/// <summary>
		/// THe current progress of the known progress updaters
		/// </summary>
		private readonly Dictionary<Type, float> _progressUpdaterProgress;
		
		/// <summary>
		/// The total weight of all registered progress updaters
		/// </summary>
		private int _totalWeight;

		public BKLoadingService()
		{
			_progressUpdaterWeights = new Dictionary<Type, int>();
			_progressUpdaterProgress = new Dictionary<Type, float>();
			IsLoaded = false;
		}

		#region IBKLoadingService implementation

		public event Action<float> ProgressUpdated;

		public event Action ProgressComplete;

		public bool IsLoaded { get; private set; }

		public void ReportProgress<T>(float percentage)
		{
			Type keyType = typeof(T);

			// Reporting for an unregistered type throws instead of adding it, so every updater
			// must register before its first report.
			if (!_progressUpdaterWeights.ContainsKey(keyType))
			{
				throw new NotSupportedException("Not a registered progress updater: " + keyType);
			}

			// Out-of-range input is clamped, so a report of 1.5 counts as 1 and a report of -0.2
			// counts as 0.
			float clampedPercentage = Mathf.Clamp01(percentage);
			_progressUpdaterProgress[keyType] = clampedPercentage;
			// Each report recomputes the total and raises ProgressUpdated, so listeners hear about
			// every report, even an unchanged one.
			float totalProgress = RefreshProgress();
		}

		public void RegisterProgressUpdater<T>(int weight = 1)
		{
			Type keyType = typeof(T);

			// A second registration of the same type throws, so no weight is ever counted twice in
			// the total.
			if (_progressUpdaterWeights.ContainsKey(keyType))
			{
				throw new NotSupportedException("Cannot register progress updater twice: " + keyType);
			}

			// A weight of zero or below is accepted, and it still changes the total used as the
			// divisor.
			_progressUpdaterWeights[keyType] = weight;
			_totalWeight += weight;
		}

		#endregion

		/// <summary>
		/// Receives the current progress of a key-ed progress updater
		/// </summary>
		private float GetCurrentProgress(Type key)
		{
			float progress;

			// A registered updater that has not reported yet counts as 0.
			if (_progressUpdaterProgress.TryGetValue(key, out progress))
			{
				return progress;
			}
			else
			{
				return 0f;
			}
		}

		/// <summary>
		/// Recalculates the total loading progress
		/// </summary>
		private float RefreshProgress()
		{
			float unprocessedProgress = 0f;

			foreach (var keyValePair in _progressUpdaterWeights)
			{
				var key = keyValePair.Key;
				var progress = GetCurrentProgress(key);
				var weight = keyValePair.Value;
				unprocessedProgress += (progress * weight);
			}

			// Example: weights 1 and 3 with progress 1.0 and 0.5 give (1 + 1.5) / 4 = 0.625. With
			// no updaters registered the total weight is 0, so this divides by zero.
			var currentTotalProgress = (unprocessedProgress / _totalWeight);
			ProgressUpdated.SafeInvoke(currentTotalProgress);

			// Exact float equality, so completion fires only when every weighted updater has
			// reported exactly 1. Each further report at full progress raises ProgressComplete
			// again.
			if (currentTotalProgress == 1f)
			{
				IsLoaded = true;
				ProgressComplete.SafeInvoke();
			}

			return currentTotalProgress;
		}

	}
}
