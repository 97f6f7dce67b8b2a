/*
 * Extension methods that walk a transform hierarchy. One tests whether a transform is a descendant
 * of another by climbing its parents recursively. One assigns a layer to an object and every child
 * below it. The last destroys direct children, with an optional list of children to keep.
 */
using System.Linq;
using UnityEngine;
using MideRel.Extensions;

public static class TransformExtensions
{

	public static bool IsDescendant(this Transform transform, Transform ancestor)
	{
		if(transform.parent == null)
		{
			return false;
		}

		return (transform.parent == ancestor) || IsDescendant(transform.parent, ancestor);
	}

    public static void SetLayer(this Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        foreach (Transform t in trans) SetLayer(t, layer);
    }

    public static void ClearChildren(this Transform transform)
    { 
        foreach(Transform child in transform) Object.Destroy(child.gameObject);
    }

    /// <summary>
    /// A null or empty keep list falls back to destroying every direct child; otherwise a child
    /// survives only if its exact reference is in the array.
    /// </summary>
    public static void ClearChildren(this Transform transform, Transform[] ignoreChildren)
    {
        if (ignoreChildren.IsNullOrEmpty())
        {
            transform.ClearChildren();
            return;
        }

        foreach (Transform child in transform)
        {
            if (!ignoreChildren.Contains(child)) Object.Destroy(child.gameObject);
        }
    }
}
