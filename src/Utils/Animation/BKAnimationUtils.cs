/*
 * Coroutine that reports normalized progress to a callback once per frame, then finishes with
 * exactly 1 and true.
 */
using System;
using System.Collections;

using UnityEngine;

namespace BoardKings.Utils.Animation
{
	public class BKAnimationUtils
	{

		private const float END_ANIMATION_VALUE = 1.0f;

		public static IEnumerator AnimateValue(float duration, Action<float, bool> callback)
		{
			float startTime = 0.0f;
			while(startTime < duration)
			{
				// The first call always reports 0; for example, a duration of 2 with 0.5 s elapsed
				// reports 0.25.
				callback(startTime / duration, false);
				yield return null;
				startTime += Time.deltaTime;
			}

			callback(END_ANIMATION_VALUE, true);
		}
			
	}
}
