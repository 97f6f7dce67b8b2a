using UnityEngine;

namespace MideRel.Extensions
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// The first transform named name in the object's hierarchy (itself included, depth first),
		/// or null.
		/// </summary>
		public static Transform FindNamedNode(this GameObject gameObject, string name)
		{
			return gameObject == null ? null : FindNamedNode(gameObject.transform, name);
		}

		private static Transform FindNamedNode(Transform node, string name)
		{
			if (node.name == name)
			{
				return node;
			}
			foreach (Transform child in node)
			{
				var found = FindNamedNode(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
