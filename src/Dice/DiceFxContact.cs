/*
 * Configures a contact particle effect from per-power parameters: the main system gets one burst
 * at time zero with the configured count plus a start speed, and the shock system gets its
 * lifetime and size and is shown or hidden by its IsActive flag.
 */
using BoardKings.Effects;
using BoardKings.MultiplierEffects;
using UnityEngine;

namespace BoardKings.Dice
{
    public class DiceFxContact : BasicParticleSystemEffect
    {
        public ParticleSystem Particals;

        public ParticleSystem ParticalsShock;


        public void SetPower(DiceFxParametersPerPower fxParameters)
        {
            Particals.emission.SetBursts(new ParticleSystem.Burst[] { new ParticleSystem.Burst(0f, fxParameters.Contact.BurstCount) });
            Particals.startSpeed = fxParameters.Contact.StartSpeedMultiplier;

            ParticalsShock.startLifetime = fxParameters.ContactShock.LiveTime;
            ParticalsShock.startSize = fxParameters.ContactShock.StartSize;

            ParticalsShock.gameObject.SetActive(fxParameters.ContactShock.IsActive);
        }
    }

}
