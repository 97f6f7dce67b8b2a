/*
 * Music playback by name. Play, FadeOutAndStop and ChangeMusicVolume take durations, Stop does
 * not, and IsPlaying reports the current state.
 */
using BoardKings.Audio.Channel;
using BoardKings.Audio.PlaybackToken;
using UnityEngine;

namespace BoardKings.Audio.Music
{
    public interface IMusicManager
    {
        void Play(string musicName, float fadeDuration);
        void FadeOutAndStop(float duration);
        void ChangeMusicVolume(float duration, float to);
        void Stop();
        bool IsPlaying { get; }
        IAudioChannel Channel { get; }
    }
}
