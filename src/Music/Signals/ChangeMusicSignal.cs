/*
 * Carries a music type and a fade duration; StartupMusicCommand dispatches it with zero fade.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Music.Signals
{
	public class ChangeMusicSignal : Signal<MusicType, float> {}
}
