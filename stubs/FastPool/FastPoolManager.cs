// Stand-in for FastPool (the Asset Store pooling asset): the manager that keeps one pool per prefab, under its own
// persistent GameObject.
using System.Collections.Generic;
using UnityEngine;

public class FastPoolManager : MonoBehaviour
{
    static FastPoolManager _instance;
    readonly Dictionary<GameObject, FastPool> _pools = new Dictionary<GameObject, FastPool>(ReferenceEqualityComparer.Instance);

    public static FastPoolManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("FastPoolManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<FastPoolManager>();
            }
            return _instance;
        }
    }

    public static FastPool GetPool(GameObject prefab, bool createIfNotExists = true)
    {
        if (prefab == null) return null;
        if (Instance._pools.TryGetValue(prefab, out var pool)) return pool;
        return createIfNotExists ? CreatePool(prefab) : null;
    }

    public static FastPool GetPool(Component prefab, bool createIfNotExists = true)
    {
        return prefab == null ? null : GetPool(prefab.gameObject, createIfNotExists);
    }

    // Pools live as long as the manager, which outlives scene loads, so 'persist' needs no more here.
    public static FastPool CreatePool(GameObject prefab, bool persist = false, int preloadCount = 0, int capacity = 0)
    {
        if (prefab == null) return null;
        var pools = Instance._pools;
        if (pools.TryGetValue(prefab, out var pool)) return pool;
        pool = new FastPool(prefab, Instance.transform, true, preloadCount, capacity);
        pools[prefab] = pool;
        pool.Init(Instance.transform);
        return pool;
    }

    public static FastPool CreatePoolC<T>(T prefab, bool persist = false, int preloadCount = 0, int capacity = 0) where T : Component
    {
        return prefab == null ? null : CreatePool(prefab.gameObject, persist, preloadCount, capacity);
    }
}
