using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    /// <summary>
    /// Admin frame-rate counter: keeps a smoothed frames-per-second value while it exists.
    /// </summary>
    public class FPSDisplay : MonoBehaviour
    {
        private const float SMOOTHING = 0.1f;

        private float _smoothedDeltaTime;

        public float FramesPerSecond
        {
            get { return _smoothedDeltaTime > 0f ? 1f / _smoothedDeltaTime : 0f; }
        }

        private void Update()
        {
            _smoothedDeltaTime += (Time.unscaledDeltaTime - _smoothedDeltaTime) * SMOOTHING;
        }
    }
}
