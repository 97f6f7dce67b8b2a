/*
 * Groups analytics events into batches and hands each batch to BatchReady. AddEvent flushes as
 * soon as MaxBatchSize events are pending. Otherwise it subscribes OnUpdate to the helper's frame
 * updates, and OnUpdate flushes once the batch's first event is MaxBatchTimeout seconds old. Flush
 * always unsubscribes before delivering.
 */
using System;
using System.Collections.Generic;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.Analytics
{
	/// <summary>
	/// Batches by size and by time; the timeout is checked on the helper object's frame updates.
	/// </summary>
	public class AnalyticsEventBatcher : IEventBatcher
	{
		private readonly List<AbstractAnalyticsEvent> _pending = new List<AbstractAnalyticsEvent>();
		/// <summary>
		/// With the default size of 1, every event flushes immediately until SetupBatcher is
		/// called.
		/// </summary>
		private BatcherConfig _config = new BatcherConfig { MaxBatchSize = 1, MaxBatchTimeout = 0f };
		private float _batchStartTime;
		private bool _listening;

		public event Action<List<AbstractAnalyticsEvent>> BatchReady;

		public void SetupBatcher(BatcherConfig config)
		{
			// A null config keeps the current one.
			_config = config ?? _config;
		}

		public void AddEvent(AbstractAnalyticsEvent analyticsEvent)
		{
			if (analyticsEvent == null)
			{
				return;
			}
			if (_pending.Count == 0)
			{
				// The timeout counts from the batch's first event. Example: with a timeout of 5
				// and events at t=10 and t=14, the flush happens on the first frame at or after
				// t=15.
				_batchStartTime = Time.unscaledTime;
			}
			_pending.Add(analyticsEvent);
			// Math.Max makes a size of 0 or less behave as 1.
			if (_pending.Count >= Math.Max(1, _config.MaxBatchSize))
			{
				Flush();
			}
			else
			{
				// Subscribed again on each event: the helper drops its subscribers on clean-up.
				_listening = true;
				// Removing before adding keeps OnUpdate from being subscribed twice.
				JellyMonoHelper.HelperGameObject.OnUpdateFrame -= OnUpdate;
				JellyMonoHelper.HelperGameObject.OnUpdateFrame += OnUpdate;
			}
		}

		private void OnUpdate()
		{
			if (_pending.Count > 0 && Time.unscaledTime - _batchStartTime >= _config.MaxBatchTimeout)
			{
				Flush();
			}
		}

		public void Flush()
		{
			StopListening();
			if (_pending.Count == 0)
			{
				return;
			}
			// The copy is taken before clearing, so handlers keep their batch, and events added by
			// a handler start a new batch.
			var batch = new List<AbstractAnalyticsEvent>(_pending);
			_pending.Clear();
			var batchReady = BatchReady;
			if (batchReady != null)
			{
				batchReady(batch);
			}
		}

		private void StopListening()
		{
			if (_listening)
			{
				_listening = false;
				JellyMonoHelper.HelperGameObject.OnUpdateFrame -= OnUpdate;
			}
		}

		public void Dispose()
		{
			StopListening();
			_pending.Clear();
			// Pending events are dropped without being delivered.
			BatchReady = null;
		}
	}
}
