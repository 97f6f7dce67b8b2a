/*
 * Coroutine that calls progress with elapsed / duration once per frame, then with exactly 1 (right
 * away if duration is 0 or less) and then calls onComplete.
 */
using System.Collections;
using UnityEngine;

public class ToolAnimations : MonoBehaviour
{
	public static IEnumerator EvalueteValue(float duration, System.Action<float> progress, System.Action onComplete = null)
	{
		float time = 0;
		while(time < duration)
		{
			progress(time / duration);
			time += Time.deltaTime;
			yield return null;
		}

		progress(1);

		if (onComplete != null)
			onComplete();
	}
}
