/*
 * Caches the component's transform on first access and hands that cached reference to subclasses
 * through CachedTransform.
 */
using UnityEngine;

public class CachedTransformMonoBehaviour : MonoBehaviour 
{
    Transform _cachedTransform;

    protected Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }
    }
}
