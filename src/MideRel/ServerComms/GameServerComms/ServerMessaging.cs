/*
 * Keeps one multicast delegate per response type, keyed by typeof(TResponse). Register combines a
 * listener into it, Unregister removes one, and Raise invokes the combined delegate, so listeners
 * run in the order they were registered.
 */
using System;
using System.Collections.Generic;
using MideRel.ServerComms.Interfaces;

namespace MideRel.ServerComms.GameServerComms
{
	public class ServerMessaging : IServerMessaging
	{
		private readonly Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();

		public void Register<TResponse>(Action<Response<TResponse>> listenerMethod)
		{
			if (listenerMethod == null)
			{
				return;
			}
			Delegate current;
			_listeners.TryGetValue(typeof(TResponse), out current);
			// For the first listener of a type, current is null and Combine returns the listener
			// itself; registering the same method twice makes it run twice per Raise.
			_listeners[typeof(TResponse)] = Delegate.Combine(current, listenerMethod);
		}

		public void Unregister<TResponse>(Action<Response<TResponse>> listenerMethod)
		{
			Delegate current;
			if (listenerMethod != null && _listeners.TryGetValue(typeof(TResponse), out current))
			{
				// Removing the last listener leaves null stored under the type, which Raise checks
				// for and skips.
				_listeners[typeof(TResponse)] = Delegate.Remove(current, listenerMethod);
			}
		}

		public void Raise<TResponse>(Response<TResponse> response)
		{
			Delegate current;
			if (_listeners.TryGetValue(typeof(TResponse), out current) && current != null)
			{
				((Action<Response<TResponse>>)current)(response);
			}
		}
	}
}
