using System.Collections;
using MideRel.Coroutines;
using UnityEngine;

namespace MideRel.Utils
{
	/// <summary>
	/// MonoBehaviour base of the framework: subclasses override JellyUpdate / JellyDestroy instead
	/// of the engine messages, and can run JellyCoroutines that report their state and result.
	/// </summary>
	public abstract class JellyBehaviour : MonoBehaviour
	{
		private void Update()
		{
			JellyUpdate();
		}

		private void OnDestroy()
		{
			JellyDestroy();
		}

		protected virtual void JellyUpdate()
		{
		}

		protected virtual void JellyDestroy()
		{
		}

		public JellyCoroutine StartJellyCoroutine(IEnumerator routine)
		{
			var coroutine = new JellyCoroutine(routine);
			StartCoroutine(coroutine);
			return coroutine;
		}

		public JellyCoroutine<T> StartJellyCoroutine<T>(IEnumerator routine)
		{
			var coroutine = new JellyCoroutine<T>(routine);
			StartCoroutine(coroutine);
			return coroutine;
		}
	}
}
