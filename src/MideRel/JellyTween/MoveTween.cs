/*
 * Tweens the transform's position, reading and writing localPosition when IsLocal and the world
 * position otherwise.
 */
using UnityEngine;

namespace MideRel.JellyTween
{
	public class MoveTween : Vector3JellyTween
	{
		protected override Vector3 GetValue()
		{
			return IsLocal ? transform.localPosition : transform.position;
		}

		protected override void SetValue(Vector3 value)
		{
			if (IsLocal)
			{
				transform.localPosition = value;
			}
			else
			{
				transform.position = value;
			}
		}
	}
}
