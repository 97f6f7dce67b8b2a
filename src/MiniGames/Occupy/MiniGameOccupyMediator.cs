/*
 * Mediator for the occupy drop mini-game view that turns the view's MiniGameEvent into visual and
 * audio feedback. It subscribes PlayOccupyFx after the base registration and unsubscribes before
 * the base removal. Each time the event fires, it plays a speed-lines burst and fireworks at the
 * mediator's transform position, then the "OccupyBuilding" sound. Both particle effects are
 * borrowed from the effect manager and handed back once their particles finish, so no effect
 * instance stays checked out after it plays.
 */
using BoardKings.Effects;
using BoardKings.MiniGames.BaseDropMiniGame;
using UnityEngine;
using BoardKings.Audio.SFX;

namespace BoardKings.MiniGames.Occupy
{
    public class MiniGameOccupyMediator : global::BoardKings.MiniGames.BaseDropMiniGame.BaseDropMiniGameMediator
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
        public MiniGameOccupyView MediatedMiniGameOccupyView
        {
            get;
            private set;
        }

        /// <summary>
        /// Hands the injected occupy view to the base drop mediator, which works only with the
        /// BaseDropMiniGameView type.
        /// </summary>
        protected override BaseDropMiniGameView MediatedMiniGameView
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
            // The listener is removed before base.OnRemove runs, the reverse of the order used in
            // OnRegister.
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
            // The effect plays at this mediator's world position with no rotation.
            speedLinesExplosionFx.Play(transform.position, Quaternion.identity);
            // The one-shot return is attached right after Play; without it the borrowed instance
            // would never go back to the effect manager.
            speedLinesExplosionFx.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(speedLinesExplosionFx);
        }

        private void PlayFireworksFx()
        {
            var speedLinesExplosionFx = EffectManager.BorrowEffect<BasicParticleSystemEffect>("Fireworks");
            speedLinesExplosionFx.Play(transform.position, Quaternion.identity);
            speedLinesExplosionFx.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(speedLinesExplosionFx);
        }
    }
}
