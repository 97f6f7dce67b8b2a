/*
 * Builds the Music and Sfx channels from configured settings and registers them with an audio
 * manager, along with every configured clip, then applies default channel volumes. Each channel's
 * pool starts full at its maximum simultaneous clip count, so it never grows later. Channels must
 * be registered before the volume step, because that step looks them up by name and the lookup
 * throws for unknown names.
 */
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Audio.Channel;
using BoardKings.Audio.Manager;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.Audio.Configuration
{
    public class AudioManagerConfiguration : IConfigurable
    {
        public const string MUSIC_CHANNEL_NAME = "Music";
        public const string SFX_CHANNEL_NAME = "Sfx";

        public float DefaultMusicChannelVolume { get; set; }
        public float DefaultSfxChannelVolume { get; set; }
        public int MaxMusicSimultaneousClip { get; set; }
        public int MaxSfxSimultaneousClip { get; set; }

        public string MusicChannelAudioSourceResource { get; set; }
        public string SfxChannelAudioSourceResource { get; set; }

        public SortedDictionary<string, string> AudioResource { get; set; }

        public void ConfigureAudioManager(IAudioManager audioManager)
        {
            AudioSource musicChannelAudioSource = null;
            AudioSource sfxChannelAudioSource = null;

            // An empty or missing resource path leaves the prefab null, and the channel then
            // creates plain AudioSources.
            if (!MusicChannelAudioSourceResource.IsNullOrEmpty())
            {
                musicChannelAudioSource = Resources.Load<AudioSource>(MusicChannelAudioSourceResource);
            }

            if (!SfxChannelAudioSourceResource.IsNullOrEmpty())
            {
                sfxChannelAudioSource = Resources.Load<AudioSource>(SfxChannelAudioSourceResource);
            }

            AudioChannel musicChannel = new AudioChannel(MUSIC_CHANNEL_NAME, MaxMusicSimultaneousClip, MaxMusicSimultaneousClip, musicChannelAudioSource);
            AudioChannel sfxChannel = new AudioChannel(SFX_CHANNEL_NAME, MaxSfxSimultaneousClip, MaxSfxSimultaneousClip, sfxChannelAudioSource);

            audioManager.RegisterAudioChannel(musicChannel);
            audioManager.RegisterAudioChannel(sfxChannel);

            LoadAndCacheAudioClips(audioManager);

            audioManager.GetAudioChannelByName(MUSIC_CHANNEL_NAME).AbsoluteVolume = DefaultMusicChannelVolume;
            audioManager.GetAudioChannelByName(SFX_CHANNEL_NAME).AbsoluteVolume = DefaultSfxChannelVolume;
        }

        /// <summary>
        /// Entries load in key order. A clip that fails to load is logged and skipped, so later
        /// plays for that key fail at the manager's clip lookup.
        /// </summary>
        private void LoadAndCacheAudioClips(IAudioManager audioManager)
        {
            foreach (var audioClip in AudioResource)
            {
                AudioClip clip = Resources.Load<AudioClip>(audioClip.Value);

                if (clip == null)
                {
                    JalsaVio.Log("Could not load audioclip resource for " + audioClip.Key, LogLevelType.Error);
                    continue;
                }

                audioManager.RegisterAudioClip(audioClip.Key, clip);
            }
        }
    }
}
