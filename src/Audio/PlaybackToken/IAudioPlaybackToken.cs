/*
 * Handle to one playing sound: volume control, stop-callback registration and stopped state.
 */
using System;

namespace BoardKings.Audio.PlaybackToken
{
    public interface IAudioPlaybackToken
    {
        IVolumeControl VolumeControl { get; }

        void RegisterOnStop(System.Action onStop);
        void Stop();
        bool IsAlreadyStopped { get; }
    }
}
