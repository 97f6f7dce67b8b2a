/*
 * Keeps one pool per effect key and lends out pooled instances: keys are either names registered
 * from prefabs or, for prefabs passed directly, the prefab's instance ID as a string, with that
 * pool created on first use. Every borrowed effect is remembered with its key so
 * ReturnBorrowedEffect can clean it up and hand its GameObject back to the right pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Effects
{
    public class PooledEffectManager : IEffectManager
    {
        private Dictionary<string, FastPool> _effectPools;
        private Dictionary<IEffect, string> _borrowedEffects;

        public PooledEffectManager()
        {
            _effectPools = new Dictionary<string, FastPool>();
            _borrowedEffects = new Dictionary<IEffect, string>();
        }

        public T BorrowEffect<T>(string name) where T : IEffect
        {
            var pool = GetPoolForEffect(name);
            var newEffectInstance = pool.FastInstantiate();
            var effect = newEffectInstance.GetComponent<T>();
            if (effect == null)
            {
                // The spawned instance goes back to its pool before throwing, so a wrong type
                // argument does not leave it out of the pool.
                pool.FastDestroy(newEffectInstance);
                throw new InvalidOperationException("Cannot instantiate effect of type " + typeof(T) + ": such component was not found on the effect prefab.");
            }

            // Indexer assignment, so a reused pooled instance simply replaces its earlier entry.
            _borrowedEffects[effect] = name;
            effect.Initialize();
            return effect;
        }
        
        public T BorrowEffect<T>(GameObject prefab) where T : IEffect
        {
            string name;
            var pool = GetOrCreatePoolForPrefab(prefab, out name);
            var newEffectInstance = pool.FastInstantiate();
            var effect = newEffectInstance.GetComponent<T>();
            if (effect == null)
            {
                pool.FastDestroy(newEffectInstance);
                throw new InvalidOperationException("Cannot instantiate effect of type " + typeof(T) + ": such component was not found on the effect prefab.");
            }

            _borrowedEffects[effect] = name;
            effect.Initialize();
            return effect;
        }

        public void ReturnBorrowedEffect(IEffect effect)
        {
            // CleanUp runs before the pool lookup, clearing subscribers and hiding the particle
            // object in the emitter and particle-system effects.
            effect.CleanUp();
            var pool = GetPoolOfBorrowedEffect(effect);
            pool.FastDestroy(effect.GameObject);
            // The entry stays with a null key; the next borrow that hands out this instance writes
            // a name again.
            _borrowedEffects[effect] = null;
        }

        public void RegisterEffect<T>(string name, T effectPrefab) where T : IEffect
        {
            var pool = FastPoolManager.CreatePool(effectPrefab.GameObject);
            // Dictionary.Add throws if the name is already registered.
            _effectPools.Add(name, pool);
        }

        private FastPool GetPoolForEffect(string name)
        {
            FastPool pool;
            if (!_effectPools.TryGetValue(name, out pool))
                throw new InvalidOperationException("Cannot borrow an effect that was never registered: " + name);

            return pool;
        }

        private string GetPrefabKey(GameObject prefab)
        {
            // Instance IDs make the key unique per prefab object, and these keys share the
            // dictionary with registered names.
            return prefab.GetInstanceID().ToString();
        }

        private FastPool GetOrCreatePoolForPrefab(GameObject prefab, out string name)
        {
            name = GetPrefabKey(prefab);
            FastPool pool;
            if (!_effectPools.TryGetValue(name, out pool))
            {
                // Pool made on the first borrow of this prefab and reused afterwards.
                _effectPools[name] = new FastPool(prefab);
                pool = _effectPools[name];
            }

            return pool;
        }

        private string GetNameOfBorrowedEffect(IEffect borrowedEffect)
        {
            string effectName;
            if (!_borrowedEffects.TryGetValue(borrowedEffect, out effectName))
                throw new InvalidOperationException("Cannot return an effect that was never borrowed");

            return effectName;
        }

        private FastPool GetPoolOfBorrowedEffect(IEffect borrowedEffect)
        {
            var effectName = GetNameOfBorrowedEffect(borrowedEffect);
            return GetPoolForEffect(effectName);
        }
    }
}
