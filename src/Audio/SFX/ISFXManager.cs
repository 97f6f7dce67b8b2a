/*
 * Plays a named sound effect, optionally looping, and returns a token that controls it.
 */
using BoardKings.Audio.Channel;
using BoardKings.Audio.PlaybackToken;

namespace BoardKings.Audio.SFX
{
    public interface ISFXManager
    {
        IAudioPlaybackToken Play(string sfxName, bool loop = false, System.Action onEnd = null);
        IAudioChannel Channel { get; }
    }
}
