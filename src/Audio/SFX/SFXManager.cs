/*
 * Forwards sound effect plays to one named channel of the audio manager, optionally looping and
 * with an end callback. Channel looks up the channel on every access and throws if it is not
 * registered.
 */
using System;
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.Manager;
using BoardKings.Audio.Channel;

namespace BoardKings.Audio.SFX
{
    public class SFXManager : ISFXManager
    {
        public SFXManager(IAudioManager audioManager, string sfxChannelName)
        {
            AudioManager = audioManager;
            SfxChannelName = sfxChannelName;
        }
    
        public IAudioPlaybackToken Play(string sfxName, bool loop = false, Action onEnd = null)
        {
            return AudioManager.Play(SfxChannelName, sfxName, loop, onEnd);
        }
        
        public IAudioChannel Channel
		{
            get { return AudioManager.GetAudioChannelByName(SfxChannelName); }
		}

        public readonly string SfxChannelName;
        public readonly IAudioManager AudioManager;
    }
}
