/*
 * Destroy variant of the drop mini-game mediator. On top of the base wiring, it answers the view's
 * Highlight signal with three pooled visual effects at the mediator's position and a destroy
 * sound.
 */
using BoardKings.Audio.SFX;
using BoardKings.Effects;
using BoardKings.MiniGames.BaseDropMiniGame;
using BoardKings.MiniGames.Destroy.Effects;
using UnityEngine;

namespace BoardKings.MiniGames.Destroy {
	public class MiniGameDestroyMediator : BaseDropMiniGameMediator {
		[Inject]
		public IEffectManager EffectManager { get; private set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public MiniGameDestroyView MediatedMiniGameDestroyView { get; private set; }
		protected override BaseDropMiniGameView MediatedMiniGameView {
			get { return MediatedMiniGameDestroyView; }
		}

		public override void OnRegister() {
			base.OnRegister();
			MediatedMiniGameDestroyView.MiniGameHighlight.AddListener(PlayDestroyFx);
		}

		public override void OnRemove() {
			// Removed before base.OnRemove, the reverse of OnRegister, where it is added after the
			// base listeners.
			MediatedMiniGameDestroyView.MiniGameHighlight.RemoveListener(PlayDestroyFx);
			base.OnRemove();
		}

		/// <summary>
		/// Runs once per drop, when tween progress passes the view's highlight threshold.
		/// </summary>
		private void PlayDestroyFx() {
			PlayImpactRingFx();
			PlaySpeedLinesExplosionFx();
			PlayExplosionSmokeFx();

			SFXManager.Play("DestroyBuilding", false, null);
		}

		/// <summary>
		/// Each borrowed effect returns itself to the EffectManager from its own end callback, so
		/// nothing here keeps track of the instances.
		/// </summary>
		private void PlayImpactRingFx() {
			ImpactRingEffect effect = EffectManager.BorrowEffect<ImpactRingEffect>("ImpactDustRing");
			effect.Play(transform.position, Quaternion.identity);
			effect.OnAnimationEnd += () => { EffectManager.ReturnBorrowedEffect(effect); };
		}

		private void PlaySpeedLinesExplosionFx() {
			BasicParticleSystemEffect effect = EffectManager.BorrowEffect<BasicParticleSystemEffect>("SpeedLinesExplosion");
			effect.Play(transform.position, Quaternion.identity);
			effect.OnParticlesFinish += () => { EffectManager.ReturnBorrowedEffect(effect); };
		}

		private void PlayExplosionSmokeFx() {
			BasicParticleSystemEffect effect = EffectManager.BorrowEffect<BasicParticleSystemEffect>("ExplosionSmoke");
			effect.Play(transform.position, Quaternion.identity);
			effect.OnParticlesFinish += () => { EffectManager.ReturnBorrowedEffect(effect); };
		}
	}
}
