/*
 * Registry of audio channels and named clips. Play looks up a channel by name and a clip by name,
 * then returns a playback token that controls the sound.
 */
using BoardKings.Audio.Channel;
using BoardKings.Audio.PlaybackToken;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Audio.Manager
{
    public interface IAudioManager
    {
        void RegisterAudioChannel(IAudioChannel audioChannel);
        void RegisterAudioClip(string name, AudioClip audioClip);
        IAudioPlaybackToken Play(string audioChannelName, string clipName, bool loop = false, System.Action onEnd = null);
        IAudioChannel GetAudioChannelByName(string name);
    }
}
