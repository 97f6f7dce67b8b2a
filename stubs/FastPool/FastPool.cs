// Stand-in for FastPool (the Asset Store pooling asset): a pool of clones of one prefab; taken clones come out active,
// given-back clones are kept inactive for reuse, and pooled items hear of both through IFastPoolItem.
using System.Collections.Generic;
using UnityEngine;

public interface IFastPoolItem
{
    void OnFastInstantiate();
    void OnFastDestroy();
}

// Which components of a clone the pool notifies: None and DoNothing notify none; Interface and FOLLOW_COMPONENT
// the IFastPoolItem components on the clone itself; TakeAndDo those on the clone and its children.
public enum PoolItemNotificationType
{
    None,
    Interface,
    DoNothing,
    TakeAndDo,
    FOLLOW_COMPONENT
}

public class FastPool
{
    readonly GameObject _prefab;
    readonly Stack<GameObject> _cache = new Stack<GameObject>();
    readonly int _capacity;
    Transform _root;

    public PoolItemNotificationType NotificationType { get; set; } = PoolItemNotificationType.Interface;
    // Given-back clones are put under the pool's root.
    public bool ParentOnCache { get; set; }
    // Init fills the cache with PreloadCount clones.
    public bool WarmOnLoad { get; set; }
    public int PreloadCount { get; set; }

    public FastPool(GameObject prefab, Transform rootTransform = null, bool warmOnLoad = true, int preloadCount = 0, int capacity = 0)
    {
        _prefab = prefab;
        _root = rootTransform;
        WarmOnLoad = warmOnLoad;
        PreloadCount = preloadCount;
        _capacity = capacity;
    }

    public void Init(Transform rootTransform)
    {
        if (rootTransform != null) _root = rootTransform;
        if (!WarmOnLoad) return;
        while (_cache.Count < PreloadCount)
        {
            var clone = Object.Instantiate(_prefab, _root);
            clone.SetActive(false);
            _cache.Push(clone);
        }
    }

    public GameObject FastInstantiate(Transform parent = null)
    {
        return Take(parent, null);
    }

    public T FastInstantiate<T>(Transform parent = null) where T : Component
    {
        var clone = Take(parent, null);
        return clone == null ? null : clone.GetComponent<T>();
    }

    public T FastInstantiate<T>(Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
    {
        var clone = Take(parent, (position, rotation));
        return clone == null ? null : clone.GetComponent<T>();
    }

    public void FastDestroy<T>(T component) where T : Component
    {
        if (component != null) FastDestroy(component.gameObject);
    }

    public void FastDestroy(GameObject clone)
    {
        if (clone == null) return;
        Notify(clone, false);
        clone.SetActive(false);
        if (_capacity > 0 && _cache.Count >= _capacity)
        {
            Object.Destroy(clone);
            return;
        }
        if (ParentOnCache && _root != null) clone.transform.SetParent(_root, false);
        _cache.Push(clone);
    }

    GameObject Take(Transform parent, (Vector3 position, Quaternion rotation)? pose)
    {
        if (_prefab == null) return null;
        GameObject clone = null;
        // Clones destroyed by others while cached are skipped.
        while (_cache.Count > 0 && clone == null) clone = _cache.Pop();
        if (clone == null)
        {
            clone = Object.Instantiate(_prefab, parent);
        }
        else
        {
            clone.transform.SetParent(parent, false);
        }
        if (pose.HasValue)
        {
            clone.transform.position = pose.Value.position;
            clone.transform.rotation = pose.Value.rotation;
        }
        clone.SetActive(true);
        Notify(clone, true);
        return clone;
    }

    void Notify(GameObject clone, bool taken)
    {
        Component[] items;
        switch (NotificationType)
        {
            case PoolItemNotificationType.Interface:
            case PoolItemNotificationType.FOLLOW_COMPONENT:
                items = clone.GetComponents<Component>();
                break;
            case PoolItemNotificationType.TakeAndDo:
                items = clone.GetComponentsInChildren<Component>(true);
                break;
            default:
                return;
        }
        foreach (var c in items)
        {
            if (!(c is IFastPoolItem item)) continue;
            if (taken) item.OnFastInstantiate();
            else item.OnFastDestroy();
        }
    }
}
