/*
 * Plays a named Animation clip forward or reversed at a given speed as a coroutine. If a callback
 * is given, it waits out the clip and then calls it.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MideRel.Utils
{
	public static class AnimationUtil 
	{
		public static IEnumerator Play(this Animation animation, string animationName, bool isReversed = false, float animationSpeed = 1, Action animationCompleteCallback = null)
		{
			AnimationState animationState = animation[animationName];
			animationState.speed = (isReversed ? -1 : 1) * animationSpeed;
			animationState.time = isReversed ? animationState.length : 0;
			animation.Play(animationName);

			if (animationCompleteCallback == null)
			{
				yield break;
			}
			// The wait scales with speed: a 2-second clip at speed 2 waits 1 second.
			yield return new WaitForSeconds(animationState.length / animationSpeed);
			animationCompleteCallback();
		}
	}
}
