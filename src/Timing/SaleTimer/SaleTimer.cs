/*
 * Turns a fixed end timestamp into per-second updates for its consumers. The constructor starts a
 * repeating one-second timer on the given runner. Each tick reads the remaining time once and
 * hands that same value to every registered consumer, then stops the ticker once the value is zero
 * or below. A consumer added later is served at once, even after the end. Dispose stops the ticker
 * and forgets the consumers.
 */
using System;
using System.Collections.Generic;
using BoardKings.Timing.Timer;

namespace BoardKings.Timing.SaleTimer
{
    /// <summary>
    /// Counts down to a sale's end (a Unix timestamp in ticks, server time) and tells its
    /// consumers the time left once a second, then the end.
    /// </summary>
    public class SaleTimer : IDisposable
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly IServerTimeTranslator _timeTranslator;
        private readonly long _saleEndTimestamp;
        private readonly List<ISaleTimerConsumer> _consumers = new List<ISaleTimerConsumer>();
        private BoardKings.Timing.Timer.Timer _ticker;

        public SaleTimer(ITimerRunner timerRunner, IServerTimeTranslator timeTranslator, long saleEndTimestamp)
        {
            _timeTranslator = timeTranslator;
            _saleEndTimestamp = saleEndTimestamp;
            _ticker = timerRunner.FireTimer(1f, timer => UpdateConsumers(), true);
        }

        public TimeSpan TimeToSaleEnd
        {
            // End ticks minus the server's ticks since 1970. For example, an end 90 s past server
            // now gives 900,000,000 ticks, which is 90 s; the span turns negative once the end has
            // passed.
            get { return TimeSpan.FromTicks(_saleEndTimestamp - (_timeTranslator.CurrentUtcServerTime - UnixEpoch).Ticks); }
        }

        /// <summary>
        /// The consumer is updated at once, then on every tick.
        /// </summary>
        public void AddConsumer(ISaleTimerConsumer consumer)
        {
            _consumers.Add(consumer);
            UpdateConsumer(consumer, TimeToSaleEnd);
        }

        public void Dispose()
        {
            StopTicker();
            _consumers.Clear();
        }

        private void UpdateConsumers()
        {
            TimeSpan timeLeft = TimeToSaleEnd;
            // A copy is walked so that a consumer which adds another consumer during its update
            // cannot break the enumeration.
            foreach (ISaleTimerConsumer consumer in new List<ISaleTimerConsumer>(_consumers))
            {
                UpdateConsumer(consumer, timeLeft);
            }

            if (timeLeft <= TimeSpan.Zero)
            {
                StopTicker();
            }
        }

        private static void UpdateConsumer(ISaleTimerConsumer consumer, TimeSpan timeLeft)
        {
            // Exactly zero already counts as ended.
            if (timeLeft > TimeSpan.Zero)
            {
                consumer.SetSaleTime(timeLeft);
            }
            else
            {
                consumer.SetSaleEnd();
            }
        }

        private void StopTicker()
        {
            if (_ticker != null)
            {
                _ticker.Stop();
                _ticker = null;
            }
        }
    }
}
