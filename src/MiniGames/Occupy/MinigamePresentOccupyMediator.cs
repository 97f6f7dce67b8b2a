/*
 * Mediator for the present-box occupy view that behaves like MiniGameOccupyMediator but is typed
 * to MinigamePresentOccupyView. After base registration it listens to the view's MiniGameEvent and
 * removes that listener before base removal. On each event it plays speed lines and fireworks at
 * the mediator's position and the "OccupyBuilding" sound. Each particle effect is borrowed from
 * the effect manager and returned when its particles finish, so the effects do not outlive one
 * play.
 */
using BoardKings.Effects;
using BoardKings.MiniGames.BaseDropMiniGame;
using UnityEngine;
using BoardKings.Audio.SFX;

namespace BoardKings.MiniGames.Occupy
{
    public class MinigamePresentOccupyMediator : global::BoardKings.MiniGames.BaseDropMiniGame.BaseDropMiniGameMediator
    {
        [Inject]
        public IEffectManager EffectManager
        {
            get;
            private set;
        }

        [Inject]
        public ISFXManager SFXManager
        {
            get;
            private set;
        }

        [Inject]
        public MinigamePresentOccupyView MediatedMiniGameOccupyView
        {
            get;
            private set;
        }

        /// <summary>
        /// Exposes the present view to the base drop mediator through the shared base view type.
        /// </summary>
        protected override global::BoardKings.MiniGames.BaseDropMiniGame.BaseDropMiniGameView MediatedMiniGameView
        {
            get { return MediatedMiniGameOccupyView; }
        }

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedMiniGameOccupyView.MiniGameEvent.AddListener(PlayOccupyFx);
        }

        public override void OnRemove()
        {
            // Unsubscribes before the base teardown, mirroring the order used in OnRegister.
            MediatedMiniGameOccupyView.MiniGameEvent.RemoveListener(PlayOccupyFx);
            base.OnRemove();
        }
        
        private void PlayOccupyFx()
        {
            PlaySpeedLinesExplosion();
            PlayFireworksFx();
            SFXManager.Play("OccupyBuilding", false, null);
        }

        private void PlaySpeedLinesExplosion()
        {
            var speedLinesExplosionFx = EffectManager.BorrowEffect<BasicParticleSystemEffect>("SpeedLinesExplosion");
            speedLinesExplosionFx.Play(transform.position, Quaternion.identity);
            // This one-shot handler returns the borrowed effect once its particles are done.
            speedLinesExplosionFx.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(speedLinesExplosionFx);
        }

        private void PlayFireworksFx()
        {
            var speedLinesExplosionFx = EffectManager.BorrowEffect<BasicParticleSystemEffect>("Fireworks");
            speedLinesExplosionFx.Play(transform.position, Quaternion.identity);
            // As with the speed lines, the fireworks effect goes back to the effect manager when
            // its particles finish.
            speedLinesExplosionFx.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(speedLinesExplosionFx);
        }
    }
}
