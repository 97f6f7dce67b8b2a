/*
 * Represents one playback. Stop callbacks are queued and run once, in registration order, on the
 * first Stop. Later Stop calls do nothing, a callback registered after stopping runs immediately,
 * and VolumeControl is null once stopped.
 */
using System;
using System.Collections.Generic;

namespace BoardKings.Audio.PlaybackToken
{
    public class AudioPlaybackToken : IAudioPlaybackToken
    {
        public AudioPlaybackToken(IVolumeControl volumeControl)
        {
            _onStop = new Queue<Action>();
            _volumeControl = volumeControl;
        }

        public IVolumeControl VolumeControl
        {
            get { return _volumeControl; }
        }

        public void RegisterOnStop(Action onStop)
        {
            if (IsAlreadyStopped)
            {
                onStop();
                return;
            }

            _onStop.Enqueue(onStop);
        }

        public void Stop()
        {
            if (IsAlreadyStopped)
            {
                return;
            }

            while (_onStop.Count != 0)
            {
                Action onStop = _onStop.Dequeue();
                onStop();
            }

            _volumeControl = null;
            IsAlreadyStopped = true;
        }

        public bool IsAlreadyStopped { get; private set; }

        private Queue<Action> _onStop;
        private IVolumeControl _volumeControl;
    }
}
