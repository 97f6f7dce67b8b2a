/*
 * Plays one of four sound clips, picked at random, through the SFX manager. It then dispatches the
 * given player view on a signal, so that listeners can show a speech bubble over it. The mediator
 * in this folder is one such listener.
 */
using BoardKings.Audio.SFX;
using BoardKings.Player.Base;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Player.Miscousy
{
    /// <summary>
    /// Manages the play of Miscousy sounds and visual
    /// </summary>
    public class MiscousyController : IMiscousyController
    {
        private readonly string[] _miscousyClips = { "Miscousy1", "Miscousy2", "Miscousy3", "Miscousy4" };

        private readonly Signal<BasePlayerView> _showMiscousyBubble = new Signal<BasePlayerView>();

        #region Properties

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        #endregion

        public void SayMiscousy(BasePlayerView basePlayerView)
        {
            var randomMiscousySFX = GetRandomMiscousyClip();
            SFXManager.Play(randomMiscousySFX, false, null);
            _showMiscousyBubble.Dispatch(basePlayerView);
        }

        /// <summary>
        /// Returns the same signal instance every time, so a listener added here also hears later
        /// SayMiscousy calls.
        /// </summary>
        public Signal<BasePlayerView> ShowMiscousyBubble()
        {
            return _showMiscousyBubble;
        }

        private string GetRandomMiscousyClip()
        {
            // Unity's integer Random.Range excludes the upper bound, so the index is 0 to 3 and
            // every clip can be picked.
            return _miscousyClips[Random.Range(0, _miscousyClips.Length)];
        }
    }
}
