/*
 * Keeps name-keyed registries of audio channels and clips and routes each play request by name to
 * the matching channel. Names are unique within each registry: registering a duplicate throws, and
 * nothing is ever removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.Channel;

namespace BoardKings.Audio.Manager
{
    public class AudioManager : IAudioManager
    {
        public AudioManager()
        {
            _audioChannelsByName = new Dictionary<string, IAudioChannel>();
            _audioClipsByName = new Dictionary<string, AudioClip>();
        }

        public void RegisterAudioChannel(IAudioChannel audioChannel)
        {
            bool hasSameName = _audioChannelsByName.ContainsKey(audioChannel.Name);

            if (hasSameName)
            {
                throw new InvalidOperationException("Cannot register two audioChannels with the same name: " + audioChannel.Name);
            }

            _audioChannelsByName[audioChannel.Name] = audioChannel;
        }

        public void RegisterAudioClip(string name, AudioClip clip)
        {
            bool hasSameName = _audioClipsByName.ContainsKey(name);

            if (hasSameName)
            {
                throw new InvalidOperationException("Cannot register two audioClips with the same name: " + name);
            }

            _audioClipsByName[name] = clip;
        }

        /// <summary>
        /// An unknown clip name throws KeyNotFoundException from the dictionary indexer, and an
        /// unknown channel throws InvalidOperationException. The result is null when the channel
        /// has no free source.
        /// </summary>
        public IAudioPlaybackToken Play(string audioChannelName, string clipName, bool loop = false, Action onEnd = null)
        {
            IAudioChannel audioChannel = GetAudioChannelByName(audioChannelName);
            AudioClip audioClip = _audioClipsByName[clipName];

            return audioChannel.Play(audioClip, loop, onEnd);
        }

        /// <summary>
        /// Throws instead of returning null, so callers can chain on the result.
        /// </summary>
        public IAudioChannel GetAudioChannelByName(string name)
        {
            IAudioChannel audioChannel = null;

            if (_audioChannelsByName.TryGetValue(name, out audioChannel))
            {
                return audioChannel;
            }
            
            throw new InvalidOperationException("Cannot find unregistered audiochannel: " + name);
        }
        
        private Dictionary<string, IAudioChannel> _audioChannelsByName;
        private Dictionary<string, AudioClip> _audioClipsByName;
    }
}
