using BoardKings.Logs;
using BoardKings.Utils.Tokens;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Utils.DelayDispatch
{
	/// <summary>
	/// Runs actions after a delay or at frame end on the shared helper object; each call returns a
	/// token that Cancel accepts.
	/// </summary>
	public class DelayedDispatcher : IDelayedDispatcher
	{
		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		private ITokenManager _tokenManager = new TokenManager();

		private Dictionary<string, Coroutine> _corotines = new Dictionary<string, Coroutine>();

		public string Dispatch(Action targetAction, float delaySeconds)
		{
			var token = SafeGetToken();

			var coroutine = JellyMonoHelper.HelperGameObject.StartCoroutine(DispatchDelay(targetAction, delaySeconds, token));
			// Stored after StartCoroutine returns, since a coroutine that finished during that
			// call would already have removed its entry.
			_corotines[token] = coroutine;

			return token;
		}

		public void Cancel(string token)
		{
			Coroutine coroutine = null;

			// Tokens that are unknown or already finished are ignored, so calling Cancel twice
			// does nothing.
			if (!_corotines.TryGetValue(token, out coroutine))
			{
				return;
			}

			JellyMonoHelper.HelperGameObject.StopCoroutine(coroutine);
			_tokenManager.ReturnToken(token);

			_corotines.Remove(token);
		}

		public IPromise DelayedPromise(float delaySeconds)
		{
			var promise = new Promise();
			// A promise that is never resolved is left pending if its token is cancelled, but that
			// token is not returned here, so callers cannot cancel it.
			Dispatch(promise.Resolve, delaySeconds);

			return promise;
		}

		public IPromise<T> DelayedPromise<T>(float delaySeconds, T value)
		{
			var promise = new Promise<T>();
			Dispatch(() => { promise.Resolve(value); }, delaySeconds);

			return promise;
		}

		public IPromise TimeoutPromise(IPromise promise, float timeoutDuration)
		{
			// Whichever settles first wins; a timeout resolves rather than rejects.
			return Promise.Race(promise, DelayedPromise(timeoutDuration));
		}

		public IPromise<T> TimeoutPromise<T>(IPromise<T> promise, float timeoutDuration, T timeoutValue)
		{
			// On timeout the result is timeoutValue, so the caller cannot tell a timeout apart
			// from a real result with the same value.
			return Promise<T>.Race(promise, DelayedPromise<T>(timeoutDuration, timeoutValue));
		}

		/// <summary>
		/// Dispatches delay to the end of frame, a bit more expensive than <see cref="Dispatch"/>
		/// It uses StartCoroutine and YieldInstruction to hold the delayed action until the end of current frame
		/// </summary>
		/// <param name="targetAction">Action to dispatch</param>
		/// <returns>Token which can be used to revert dispatch by calling <see cref="Cancel"/></returns>
		public string DelayDispatch(Action targetAction)
		{
			var token = SafeGetToken();

			var coroutine = JellyMonoHelper.HelperGameObject.StartCoroutine(DispatchDelayEndOfFrame(targetAction, token));
			_corotines[token] = coroutine;

			return token;
		}

        /*
		 * Returns a new cancel token and makes sure it has never been used before.
		 * 	If it has, it logs a warning
		 */
		private string SafeGetToken()
		{
			var token = _tokenManager.GetToken();

			// A duplicate only logs; the new coroutine then overwrites the old map entry.
			if (_corotines.ContainsKey(token))
			{
				((IJellyLogger)BKLoggingService).Log("Warning: token already exist", LogLevelType.Error);
			}

			return token;
		}

		private IEnumerator DispatchDelay(Action targetAction, float delaySeconds, string token)
		{
			yield return new WaitForSeconds(delaySeconds);
			// Runs before the token is returned, so the token stays registered while the action
			// runs.
			targetAction.SafeInvoke();

			_tokenManager.ReturnToken(token);
			_corotines.Remove(token);
		}

		private IEnumerator DispatchDelayEndOfFrame(Action targetAction, string token)
		{
			yield return new WaitForEndOfFrame();
			targetAction.SafeInvoke();

			_tokenManager.ReturnToken(token);
			_corotines.Remove(token);
		}
	}
}
