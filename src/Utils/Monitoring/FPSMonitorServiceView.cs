/*
 * Counts frames and unscaled time in Update. Once a window reaches the sample duration, it
 * computes the mean rate, resets the counters and dispatches the rate when it is below the
 * threshold. StartMonitoring starts a fresh window; StopMonitoring only pauses counting.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Utils.Monitoring
{
    /// <summary>
    /// Measures the frame rate over sampling windows and signals each window that ends below the threshold.
    /// </summary>
    public class FPSMonitorServiceView : View
    {
        [SerializeField] private float _sampleDurationSeconds = 10f;

        public readonly Signal<float> LowFPSDetected = new Signal<float>();

        private bool _isMonitoring;
        private int _threshold;
        private int _frames;
        private float _elapsed;

        public void StartMonitoring(int threshold)
        {
            _threshold = threshold;
            // A threshold of zero or less leaves monitoring off.
            _isMonitoring = threshold > 0;
            _frames = 0;
            _elapsed = 0f;
        }

        public void StopMonitoring()
        {
            _isMonitoring = false;
        }

        private void Update()
        {
            if (!_isMonitoring)
            {
                return;
            }
            _frames++;
            // Unscaled time, so a changed time scale does not skew the rate.
            _elapsed += Time.unscaledDeltaTime;
            if (_elapsed < _sampleDurationSeconds)
            {
                return;
            }
            // Example: 240 frames over 10 s gives 24, which a threshold of 30 reports.
            float fps = _frames / _elapsed;
            _frames = 0;
            _elapsed = 0f;
            if (fps < _threshold)
            {
                LowFPSDetected.Dispatch(fps);
            }
        }
    }
}
