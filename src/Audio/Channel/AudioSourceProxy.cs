/*
 * Wraps the AudioSource on the same object and makes its output volume the product of a channel
 * volume and a per-play volume, each clamped to 0–1. Fades run as coroutines on this component and
 * step the per-play volume each frame. Stop cancels them, silences the source and fires the
 * one-shot OnNextStop subscribers.
 */
using System;
using System.Collections;
using UnityEngine;
using BoardKings.Audio.PlaybackToken;
using MideRel.Extensions;

namespace BoardKings.Audio.Channel
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioSourceProxy : MonoBehaviour, IVolumeControl
    {
        /// <summary>
        /// Subscribers are invoked on the next Stop and then all removed.
        /// </summary>
        public event Action OnNextStop; 

        private AudioSource CachedAudioSource
        {
            get
            {
                if (_cachedAudioSource == null)
                {
                    _cachedAudioSource = GetComponent<AudioSource>();
                }

                return _cachedAudioSource;
            }
        }

        public bool IsPlaying
        {
            get { return CachedAudioSource.isPlaying; }
        }

        public bool Loop
        {
            get { return CachedAudioSource.loop; }
            set { CachedAudioSource.loop = value; }
        }

        public void SetChannelVolume(float vol)
        {
            // Stays 0 until first set; AudioChannel sets it when the source is created.
            _channelVolume = Mathf.Clamp01(vol);

            AdjustAudioSourceVolume();
        }

        public float Volume
        {
            get { return _volumePct; }
            set
            {
                _volumePct = Mathf.Clamp01(value);

                AdjustAudioSourceVolume();
            }
        }

        public void Play(AudioClip clip)
        {
            CachedAudioSource.clip = clip;
            CachedAudioSource.Play();
        }

        public void Stop()
        {
            // Cancels any running fade, so a fade's onEnd callback does not run once the source is
            // stopped.
            StopAllCoroutines();
            CachedAudioSource.Stop();
            CachedAudioSource.clip = null;

            OnNextStop.SafeInvoke();
            OnNextStop = null;
        }

        public void DestroyGameObject()
        {
            GameObject.Destroy(gameObject);
        }

        public void FadeOut(float duration, System.Action onEnd = null)
        {
            StartCoroutine(FadeCoroutine(duration, Volume, 0.0f, onEnd));
        }

        public void FadeIn(float duration, float to, System.Action onEnd = null)
        {
            StartCoroutine(FadeCoroutine(duration, 0.0f, to, onEnd));
        }

        /// <summary>
        /// A zero duration sets the volume at once and calls onEnd within this call instead of
        /// waiting a frame.
        /// </summary>
        public void ChangeVolume(float duration, float to, Action onEnd = null)
        {

            if (duration == 0)
            {
                Volume = to;
                onEnd.SafeInvoke();
                return;
            }

            float from = Volume;
            StartCoroutine(FadeCoroutine(duration, from, to, onEnd));
        }
        
        private void AdjustAudioSourceVolume()
        {
            CachedAudioSource.volume = _channelVolume * _volumePct;
        }

        /// <summary>
        /// The loop runs at least once and uses scaled frame time. Lerp clamps t, so with a
        /// duration of 1 and frames of 0.4 seconds, the volume moves 40% of the way, then 80%, then
        /// lands exactly on the target once elapsed reaches 1.2.
        /// </summary>
        private IEnumerator FadeCoroutine(float duration, float from, float to, System.Action onEnd)
        {
            float initialVolume = from;
            float elapsed = 0.0f;

            do 
            {
                elapsed += Time.deltaTime;
                float t = elapsed / duration;
                Volume = Mathf.Lerp(initialVolume, to, t);
                yield return null;
			} while(elapsed < duration);

            onEnd.SafeInvoke();
        }
		
        private AudioSource _cachedAudioSource;
        private float _channelVolume;
        private float _volumePct;
    }
}
