/*
 * Loads each effect prefab from Resources by the path stored as the dictionary value, takes its
 * IEffect component and registers it with the effect manager under the key; entries that fail to
 * load are logged and skipped. Being a SortedDictionary, registration runs in key order.
 */
using System.Collections.Generic;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Effects.Configuration
{
    public class EffectManagerConfiguration : IConfigurable
    {
        public SortedDictionary<string, string> EffectResources { get; set; }

        public void Configure(IEffectManager effectManager)
        {
            LoadAndCacheEffects(effectManager);
        }

        private void LoadAndCacheEffects(IEffectManager effectManager) 
        {
            foreach (var kv in EffectResources)
            {
                var prefab = Resources.Load<GameObject>(kv.Value);
                IEffect effect = null;
                if (prefab != null)
                {
                    effect = prefab.GetComponent<IEffect>();
                }

                if (effect == null)
                    JalsaVio.Log("Could not load effect resource for " + kv.Key, LogLevelType.Error);
                else
                    effectManager.RegisterEffect(kv.Key, effect);
            }
        }
    }
}
