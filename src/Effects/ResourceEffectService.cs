/*
 * Listens to resource indication events and, for Keys changes flagged to show particles, bursts a
 * pooled CarrotExplosion emitter at the event's world position, returning it to the manager once
 * its particles finish.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.ResourcesIndication;
using UnityEngine;

namespace BoardKings.Effects
{
    public class ResourceEffectService : IResourceEffectService
    {
        private const float COIN_PARTICLES_EMITTED_PER_COIN = 0.05f;
        
        [Inject] public IResourcesIndicationService ResourcesIndicationService          { get; private set; }
        [Inject] public IEffectManager              EffectManager                       { get; private set; }
        
        [PostConstruct]
        public void OnInitialize()
        {
            ResourcesIndicationService.IndicateResourceSignal.AddListener(OnResourceChanged);
        }

        private void OnResourceChanged(ResourceIndicationContext context)
        {
            if (!context.ShowParticles)
                return;
            
            if(context.ResourceType != ResourceType.Keys)
                return;

            ShowCoinEffect(context);
        }

        private void ShowCoinEffect(ResourceIndicationContext context)
        {
            // Truncated toward zero: 100 gives 5 particles, 19 gives 0, and an empty burst
            // finishes on the emitter's first check.
            var particleAmount = (int)(context.ResourceAmount * COIN_PARTICLES_EMITTED_PER_COIN);
            var effect = EffectManager.BorrowEffect<BasicEmitterEffect>("CarrotExplosion");
            effect.Emit(particleAmount, context.WorldPosition, Quaternion.identity);
            // Subscribing after Emit still catches the finish, which the emitter only detects in a
            // later Update.
            effect.OnParticlesFinish += () => { EffectManager.ReturnBorrowedEffect(effect); };
        }
    }
}
