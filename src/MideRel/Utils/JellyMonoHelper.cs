/*
 * Keeps one helper object carrying JellyMonoHelperConcrete, so plain classes can run coroutines
 * and subscribe to pause, quit, level-load, per-frame and destroy callbacks. The HelperGameObject
 * getter creates that object lazily and marks it to survive scene loads. Setup can instead adopt a
 * given object, reusing its component or adding one.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace MideRel.Utils
{
	public static class JellyMonoHelper
	{
		public const string HELPER_GAMEOBJECT_NAME = "Jelly Mono Helper";

		#region Helper Methods

		private static GameObject _coroutineHelperGameObject;
		private static JellyMonoHelperConcrete _helperGameObject;
		public static JellyMonoHelperConcrete HelperGameObject
		{
			get
			{
				// The check is on the game object rather than the component, so a helper object
				// that has been destroyed, and so compares equal to null in Unity, is rebuilt on
				// the next access.
				if (_coroutineHelperGameObject == null)
				{
					SetupMonoHelper();
				}
				return _helperGameObject;
			}
			private set
			{
				_helperGameObject = value;
			}
		}

		public static void Setup(GameObject helperGameObject)
		{
			if (helperGameObject == null)
			{
				SetupMonoHelper();
				return;
			}

			// An adopted object is not marked DontDestroyOnLoad here, unlike the one
			// SetupMonoHelper creates.
			_coroutineHelperGameObject = helperGameObject;
			var monoHelper = helperGameObject.GetComponent<JellyMonoHelperConcrete>();
			if (monoHelper != null)
			{
				HelperGameObject = monoHelper;
				return;
			}

			HelperGameObject = helperGameObject.AddComponent<JellyMonoHelperConcrete>();
		}

		private static void SetupMonoHelper()
		{
			_coroutineHelperGameObject = new GameObject(HELPER_GAMEOBJECT_NAME);
			MonoBehaviour.DontDestroyOnLoad(_coroutineHelperGameObject);
			HelperGameObject = _coroutineHelperGameObject.AddComponent<JellyMonoHelperConcrete>();
		}

		/// <summary>
		/// A concrete JellyBehaviour to fascilitate subscribing to callbacks
		/// that may otherwise be overridden
		/// </summary>
		public class JellyMonoHelperConcrete : JellyBehaviour
		{
			public event Action LevelWasLoaded;
			public event Action<bool> ApplicationPause;
			public event Action ApplicationQuit;
			public event Action OnUpdateFrame;
			public event Action Destroyed;

			public void OnLevelWasLoaded(int level)
			{
				LevelWasLoaded.SafeInvoke();
			}

			public void OnApplicationPause(bool pause)
			{
				ApplicationPause.SafeInvoke(pause);
			}

			public void OnApplicationQuit()
			{
				ApplicationQuit.SafeInvoke();
			}

			protected override void JellyUpdate()
			{
				OnUpdateFrame.SafeInvoke();
			}

			protected override void JellyDestroy()
			{
				Destroyed.SafeInvoke();
			}

			/// <summary>
			/// Drops every subscriber so the events no longer hold their handlers, then stops the
			/// coroutines started on this component.
			/// </summary>
			public void CleanUp()
			{
				LevelWasLoaded = null;
				ApplicationPause = null;
				ApplicationQuit = null;
				OnUpdateFrame = null;
				Destroyed = null;

				try
				{
					// Unity's bool conversion is false once the object is destroyed, which skips
					// StopAllCoroutines in that case.
					if (this)
					{
						StopAllCoroutines();
					}
				}
				catch (Exception)
				{
					//May happen on shut down, if this gameObject has been destroyed or is in the process of being destroyed.
				}
			}
		}

		#endregion
	}
}
