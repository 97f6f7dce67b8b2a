using System.Collections.Generic;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// this component is used to catch and allow other objects to catch animationEvents as well
/// </summary>
public class AnimationEventDelegator : MonoBehaviour
{

	private Dictionary<string, Promise> _animationEventsPromise = new Dictionary<string, Promise>();

	#region Public Members

	public Signal<string> AnimationEventFiredSignal = new Signal<string>();

	public void Cleanup()
	{
		_animationEventsPromise.Clear();
		AnimationEventFiredSignal.RemoveAllListeners();
	}

	#endregion

	#region Setters

	/// <summary>
	/// Signal listeners run before the waiting promises for the same event name.
	/// </summary>
	private void CatchEvent(string animationEventName)
	{
		AnimationEventFiredSignal.Dispatch(animationEventName);
		HandlePromises(animationEventName);
	}

	private void HandlePromises(string animationEventName)
	{
		if (!_animationEventsPromise.ContainsKey(animationEventName)) return;

		var promise = _animationEventsPromise[animationEventName];
		// Each promise is dropped before it resolves once, so the next request for that name waits
		// for the next firing.
		_animationEventsPromise.Remove(animationEventName);
		promise.Resolve();
	}
	#endregion

	#region Getters

	/// <summary>
	/// Repeated calls before the event fires share one promise; Cleanup drops pending promises
	/// without resolving them.
	/// </summary>
	public IPromise GetPromiseToAnimationEvent(string animationEventName)
	{
		if (_animationEventsPromise.ContainsKey(animationEventName))
		{
			return _animationEventsPromise[animationEventName];
		}

		_animationEventsPromise[animationEventName] = new Promise();

		return _animationEventsPromise[animationEventName];
	}

	#endregion

}
