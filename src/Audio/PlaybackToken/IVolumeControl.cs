/*
 * Sets volume at once or over a duration; fades and changes take an optional completion callback.
 */
using System;

namespace BoardKings.Audio.PlaybackToken
{
    public interface IVolumeControl
    {
        float Volume { get; set; }
        
        void FadeOut(float duration, Action onEnd = null);
        void FadeIn(float duration, float volume, Action onEnd = null);
        void ChangeVolume(float duration, float to, Action onEnd = null);
    }
}
