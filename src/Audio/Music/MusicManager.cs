/*
 * Plays one looping music track at a time on a named channel, with an optional fade-out of the
 * previous track. Each Play, Stop and FadeOutAndStop bumps a request counter. A delayed change
 * checks the counter after its fade wait and gives up if any later request came in, so only the
 * newest request takes effect. Coroutines run on a shared helper object because this class is not
 * a MonoBehaviour.
 */
using System.Collections;
using UnityEngine;
using BoardKings.Audio.Channel;
using BoardKings.Audio.Manager;
using BoardKings.Audio.PlaybackToken;
using MideRel.Utils;

namespace BoardKings.Audio.Music
{
    public class MusicManager : IMusicManager
    {
        public MusicManager(IAudioManager audioManager, string musicChannelName)
        {
            AudioManager = audioManager;
            MusicChannelName = musicChannelName;
        }

        public bool IsPlaying
        {
            get { return _currentAudioPlaybackToken != null && _currentAudioPlaybackToken.IsAlreadyStopped == false; }
        }

        /// <summary>
        /// When nothing is playing, or the fade duration is not positive, the coroutine finishes
        /// before its first yield, so the new track starts within this call.
        /// </summary>
        public void Play(string musicName, float fadeDuration)
        {
            _changeRequestId++;
            JellyMonoHelper.HelperGameObject.StartCoroutine(ChangeMusic(musicName, fadeDuration));
        }

        public void Stop()
        {
            _changeRequestId++;
            if (_currentAudioPlaybackToken == null)
            {
                return;
            }

            _currentAudioPlaybackToken.Stop();
            _currentAudioPlaybackToken = null;
        }

        public void FadeOutAndStop(float duration)
        {
            _changeRequestId++;
            if (_currentAudioPlaybackToken == null || _currentAudioPlaybackToken.IsAlreadyStopped)
            {
                return;
            }

            // The token is cleared at once, so IsPlaying is false during the fade; the token
            // itself is stopped only when the fade ends.
            _currentAudioPlaybackToken.VolumeControl.FadeOut(duration, _currentAudioPlaybackToken.Stop);
            _currentAudioPlaybackToken = null;
        }

        public void ChangeMusicVolume(float duration, float to)
        {
            if (_currentAudioPlaybackToken == null)
            {
                return;
            }

            _currentAudioPlaybackToken.VolumeControl.ChangeVolume(duration, to, null);
        }

        public IAudioChannel Channel
        {
            get { return this.AudioManager.GetAudioChannelByName(this.MusicChannelName); }
        }

        public readonly string MusicChannelName;
        public readonly IAudioManager AudioManager;

        private IAudioPlaybackToken _currentAudioPlaybackToken;
        private int _changeRequestId;

        private IEnumerator ChangeMusic(string musicName, float fadeDuration)
        {
            if (this.IsPlaying)
            {
                if (fadeDuration > 0f)
                {
                    this.FadeOutAndStop(fadeDuration);
                    // Captured after FadeOutAndStop's own increment so that this request does not
                    // cancel itself. For example, the counter goes from 6 to 7 here; a Play during
                    // the wait makes it 8, and this coroutine then exits without starting its
                    // track.
                    int requestId = _changeRequestId;
                    yield return new WaitForSeconds(fadeDuration);
                    if (requestId != _changeRequestId)
                    {
                        yield break;
                    }
                }
                else
                {
                    this.Stop();
                }
            }

            // Music always loops, so only Stop or FadeOutAndStop ends it.
            IAudioPlaybackToken playbackToken = AudioManager.Play(MusicChannelName, musicName, true);

            _currentAudioPlaybackToken = playbackToken;
        }
    }
}
