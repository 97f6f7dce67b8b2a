/*
 * Pools Unity AudioSources for one named channel and plays clips on them, returning an
 * AudioPlaybackToken for each play that stops its source when stopped. The constructor fills the
 * pool up front. Play picks a free source in rotation, grows the pool up to its maximum when none
 * is free, and starts a coroutine on a lazily made container object that stops the token once a
 * non-looping clip has run its length. Relative volume, absolute volume and mute combine into one
 * effective volume, which is pushed to every pooled source whenever any of the three changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Audio.PlaybackToken;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.Audio.Channel
{
	public class AudioChannel : IAudioChannel
	{
		private const string AUDIO_SOURCE_CONTAINER_NAME_TEMPLATE = "AudioChannel{0}";
		private const string AUDIO_SOURCE_NAME_TEMPLATE = "AudioChannel{0}_AudioSource{1}";
		private const float FULL_VOLUME = 1.0f;
		
		public AudioChannel(string name, int initialAudioSources, int maxAudioSources) : this(name, initialAudioSources, maxAudioSources, null)
		{
		}
		
		/// <summary>
		/// The fields are assigned before warm-up because InstantiateAudioSource reads Name and the
		/// prefab. The volume fields already hold their initializer value of 1, so warm-up sources
		/// start at full channel volume.
		/// </summary>
		public AudioChannel(string name, int initialAudioSources, int maxAudioSources, AudioSource prefab)
		{
			_name = name;
			_initialAudioSources = initialAudioSources;
			_maxAudioSources = maxAudioSources;
			_audioSourcePrefab = prefab;
			
			WarmUpAudioSourcePool();
		}
		
		public string Name
		{
			get { return _name; }
		}

		public float RelativeVolume
		{
			get { return _relativeVolume; }
			set
			{
				_relativeVolume = value;
				UpdateEffectiveVolume();
			}
		}
	
		public float AbsoluteVolume
		{
			get { return _absoluteVolume; }
			set
			{
				_absoluteVolume = value;
				UpdateEffectiveVolume();
			}
		}

		/// <summary>
		/// Returns null when every source is busy and the pool is at its maximum. The per-source
		/// Volume is reset to full on each play so that a fade left from an earlier play does not
		/// carry over, while the channel volume stays applied through the proxy.
		/// </summary>
		public IAudioPlaybackToken Play(AudioClip audioClip, bool loop, Action onEnd = null)
		{
			AudioSourceProxy availableAudioSource = GetOrCreateAvailableAudioSource();

			if (availableAudioSource == null)
			{
				return null;
			}

			availableAudioSource.Loop = loop;
			availableAudioSource.Volume = FULL_VOLUME;
			availableAudioSource.Play(audioClip);

			AudioPlaybackToken audioPlaybackToken = new AudioPlaybackToken(availableAudioSource);
			// Stopping the token stops the source, clears its clip and cancels any fade running on
			// it.
			audioPlaybackToken.RegisterOnStop(availableAudioSource.Stop);

			TrackAudioSourcePlay(audioPlaybackToken, audioClip, loop, onEnd);

			return audioPlaybackToken;
		}

		/// <summary>
		/// For example, relative 0.5 and absolute 0.8 give 0.4. Muting gives 0 without changing
		/// either stored value, so unmuting restores 0.4.
		/// </summary>
		private float GetEffectiveVolume()
		{
			return _isMuted ? 0f : RelativeVolume * AbsoluteVolume;
		}

		private void UpdateEffectiveVolume()
		{
			for (int i = 0; i < _audioSourceProxies.Count; i++)
			{
				AudioSourceProxy audioSourceProxy = _audioSourceProxies[i];

				audioSourceProxy.SetChannelVolume(GetEffectiveVolume());
			}
		}

		private AudioSourceProxy GetOrCreateAvailableAudioSource()
		{
			AudioSourceProxy availableAudioSource = GetAvailableAudioSource();

			// The pool grows only when no free source exists. With three sources and a maximum of
			// three, a fourth concurrent play logs an error and gets null.
			if (availableAudioSource == null && _audioSourceProxies.Count < _maxAudioSources)
			{
				return AddAudioSource();
			}

			if (availableAudioSource == null)
			{
				JalsaVio.Log("Failed to play audioClip - no available audiosources exist", LogLevelType.Error);
			}

			return availableAudioSource;
		}
		
		/// <summary>
		/// The scan starts just after the last source handed out, so sources are reused in
		/// rotation. With three sources and a last index of 1, it checks 2, then 0, then 1. The
		/// initial index of -1 makes the first scan start at 0, and an empty pool returns null.
		/// </summary>
		private AudioSourceProxy GetAvailableAudioSource()
		{
			for (int i = 0; i < _audioSourceProxies.Count; i++)
			{
				int index = (_lastGivenAudioSourceIndex + i + 1) % _audioSourceProxies.Count;

				AudioSourceProxy audioSourceProxy = _audioSourceProxies[index];

				if (audioSourceProxy.IsPlaying == false)
				{
					_lastGivenAudioSourceIndex = index;

					return audioSourceProxy;
				}
			}

			return null;
		}
		
		/// <summary>
		/// AudioChannel is not a MonoBehaviour, so this object parents the sources and runs the
		/// tracking coroutines.
		/// </summary>
		private AudioChannelContainer GetOrCreateAudioSourceContainer()
		{
			if (_audioSourceContainer == null)
			{
				string goName = string.Format(AUDIO_SOURCE_CONTAINER_NAME_TEMPLATE, Name);
				GameObject gameObject = new GameObject(goName);

				_audioSourceContainer = gameObject.AddComponent<AudioChannelContainer>();
			}

			return _audioSourceContainer;
		}

		private void TrackAudioSourcePlay(AudioPlaybackToken audioPlaybackToken, AudioClip audioClip, bool loop, Action onEnd = null)
		{
			AudioChannelContainer audioSouceContainer = GetOrCreateAudioSourceContainer();
			audioSouceContainer.StartCoroutine(TrackAudioSourcePlayCoro(audioPlaybackToken, audioClip, loop, onEnd));
		}

		private IEnumerator TrackAudioSourcePlayCoro(AudioPlaybackToken audioPlaybackToken, AudioClip audioClip, bool loop, Action onEnd = null)
		{
			if (audioClip == null)
			{
				throw new InvalidOperationException("Cannot play a null AudioClip");
			}
			
			// The channel never ends a looping clip; only a Stop on its token does.
			if (loop)
			{
				yield break;
			}

			// Waits for the clip's length in real time, then stops the token and calls
			// onEnd.
			yield return new WaitForSecondsRealtime(audioClip.length);
			
			audioPlaybackToken.Stop();
			
			onEnd.SafeInvoke();
		}

		private AudioSource InstantiateAudioSource()
		{
			// The index is the pool size before the new source is added, so the names run 0, 1, 2
			// and so on.
			string audioSourceName = string.Format(AUDIO_SOURCE_NAME_TEMPLATE, Name, _audioSourceProxies.Count);
			AudioSource audioSource = null;

			if (_audioSourcePrefab == null)
			{
				GameObject audioObject = new GameObject(audioSourceName);
				audioSource = audioObject.AddComponent<AudioSource>();
			}
			else
			{
				// The clone is renamed below, so prefab-based and plain sources follow the same
				// naming.
				audioSource = GameObject.Instantiate(_audioSourcePrefab);

			}

			audioSource.name = audioSourceName;
			
			return audioSource;
		}
		
		private AudioSourceProxy AddAudioSource()
		{
			AudioSource audioSource = InstantiateAudioSource();
			
			AudioSourceProxy audioSourceProxy = audioSource.gameObject.AddComponent<AudioSourceProxy>();
			// Channel volume is set before the source joins the list, so a source added after a
			// volume change still matches the others.
			audioSourceProxy.SetChannelVolume(GetEffectiveVolume());
			audioSourceProxy.Volume = FULL_VOLUME;
			
			AudioChannelContainer audioSourceContainer = GetOrCreateAudioSourceContainer();
			audioSourceContainer.ParentAudioSource(audioSource);
			
			_audioSourceProxies.Add(audioSourceProxy);

			return audioSourceProxy;
		}
		
		private void WarmUpAudioSourcePool()
		{
			_audioSourceProxies = new List<AudioSourceProxy>();
			
			for (int i = 0; i < _initialAudioSources; ++i)
			{
				AddAudioSource();
			}
		}

		public bool IsMuted
		{
			get { return _isMuted; }
			set 
			{ 
				_isMuted = value;
				UpdateEffectiveVolume();
			}
		}

		private readonly string _name;
		private int _initialAudioSources = 1;
		private int _maxAudioSources = 1;
		private float _absoluteVolume = 1f;
		private float _relativeVolume = 1f;
		private int _lastGivenAudioSourceIndex = -1;
		private AudioSource _audioSourcePrefab;
		private AudioChannelContainer _audioSourceContainer;
		private List<AudioSourceProxy> _audioSourceProxies;
		private bool _isMuted;
	}
}
