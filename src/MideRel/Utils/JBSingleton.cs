using MideRel.Logs;
using UnityEngine;

namespace MideRel.Utils
{
	/// <summary>
	/// The first instance to register wins and gets Init exactly once.
	/// </summary>
	public abstract class JBSingleton<T> : JellyBehaviour where T : JBSingleton<T>
	{
		private static T _instance;
		public bool LiveAcrossScenes;
		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					// Covers access before Awake has run. Only active objects in loaded scenes are
					// found, and the result is null if there are none.
					var instanceInChild = FindObjectOfType(typeof(T)) as T;
					if (instanceInChild != null)
					{
						instanceInChild.SetSingleton();
						_instance = instanceInChild;
					}
				}

				return _instance;
			}
		}

		private void SetSingleton()
		{
			if(_instance == null)
			{
				// This will only ever be the first time to execute

				_instance = this as T;
				_instance.Init();

				if (LiveAcrossScenes)
				{
					DontDestroyOnLoad(gameObject);
				}
			}
			else if (LiveAcrossScenes && _instance != this)
			{
				// Called when this has already been set, destroy, and discard duplicates
				JalsaVio.Log("Found duplicate of " + typeof(T), LogLevelType.Warn);
				Destroy(gameObject);
			}
		}

		protected virtual void Awake()
		{
			SetSingleton();
		}

		public virtual void Init() { }

		private void OnApplicationQuit()
		{
			_instance = null;
		}

		protected virtual void OnDestroy()
		{
			// Only set this when we're not in LiveAcrossScenes as OnDestroy wiill also be called on Quit
			// We only want to firgure out who is going to set our next instance
			if (!LiveAcrossScenes)
			{
				_instance = null;
			}
		}
	}
}
