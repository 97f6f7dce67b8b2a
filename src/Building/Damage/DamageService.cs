/*
 * Applies damage to buildings. Broken materials first go onto each damageable component, and then
 * the damageable runs its own Damage. It owns the DamageMap, which either Initialize sets up and
 * Deconstruct cleans. It also records the damage type, either the one chosen by the tournament
 * campaign or the one passed in.
 */
using System;
using BoardKings.Tournament;
using UnityEngine;

namespace BoardKings.Building.Damage
{
    public class DamageService : IDamageService
    {
        private DamageType _damageType;
        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        private IDamageMap _damageMap = new DamageMap();

        public void Initialize()
        {
            _damageMap.Initialize();
            var damageTypeId = TournamentCampaignService.TournamentCampaignDamageType;
            // An id outside DamageType leaves the previous type in place, which on the first call
            // is the enum default.
            if (Enum.IsDefined(typeof(DamageType), damageTypeId))
            {
                this._damageType = (DamageType)damageTypeId;
                return;
            }
        }

        public void Initialize(DamageType damageType)
        {
            _damageMap.Initialize();
            _damageType = damageType;
        }

        public DamageType DamageType { get { return _damageType; } }

        [Deconstruct]
        public void Deconstruct()
        {
            _damageMap.Clean();
        }

        /// <summary>
        /// Does nothing for null. Components go first, because the driver's animated Damage copies
        /// the materials they were just given.
        /// </summary>
        public void ApplyDamage(IDamageable damageable, bool animate)
        {
            if (damageable == null)
                return;

            if (damageable.DamageableComponents != null)
            {
                for (var i = 0; i < damageable.DamageableComponents.Count; i++)
                {
                    ApplyDamageOnDamageable(damageable.DamageableComponents[i]);
                }
            }

            damageable.Damage(animate);
        }

        private void ApplyDamageOnDamageable(IDamageableComponent damageable)
        {
            // Components without a texture are skipped. Damaged ones are skipped as well, so their
            // saved original material is not replaced.
            if (damageable.Texture == null || damageable.IsDamaged)
                return;

            var brokenMaterial = _damageMap.GetBrokenMaterial(damageable);
            damageable.DamagableMaterial = brokenMaterial;
        }
    }
}
