using BoardKings.Audio.PlaybackToken;
using UnityEngine;

namespace BoardKings.Audio.Channel
{
    /// <summary>
    /// 
    /// Weak coupling
    /// Strong cohesion
    /// 
    /// Open for extension 
    /// Closed for modification
    /// 
    /// 
    /// It's your responsibility no keep the reference of the play token, otherwise you lost control,
    /// this way the audio is going to go on playing no matter what.
    /// 
    /// </summary>
    public interface IAudioChannel
    {
        /// <summary>
        /// This is the key IAudioManager looks the channel up by.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Loop and onEnd apply only to this playback, and the returned token is its handle.
        /// </summary>
        IAudioPlaybackToken Play(AudioClip audioClip, bool loop, System.Action onEnd = null);

        float AbsoluteVolume { get; set; }
        float RelativeVolume { get; set; }
        bool IsMuted { get; set; }
    }
}
