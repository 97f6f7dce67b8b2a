// Stand-in for the Unity engine (UnityEngine): the engine's player loop for a console host (frames, lifecycle, coroutines, Invoke, destroy, scenes) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class EngineHost
	{
		// Settings the host may change.
		public static float FrameStep { get; set; } = 1f / 60f;
		public static bool Paced { get; set; }
		public static bool ConsoleLogging { get; set; } = true;
		static string _dataPath, _persistentPath, _resourcesPath;
		public static string DataPath { get => _dataPath ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); set => _dataPath = value; }
		public static string ResourcesPath { get => _resourcesPath ?? Path.Combine(DataPath, "Resources"); set => _resourcesPath = value; }
		public static string PersistentDataPath
		{
			get { var p = _persistentPath ?? Path.Combine(AppContext.BaseDirectory, "persistent"); Directory.CreateDirectory(p); return p; }
			set { _persistentPath = value; PlayerPrefs.Unload(); }
		}
		public static bool QuitRequested { get; internal set; }
		public static bool InFrame { get; private set; }

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> _startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> _destroyQueue = new List<(Object, float)>();
		static readonly List<(MonoBehaviour mb, string name, float due, float rate)> _invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<Action> _nextFrame = new List<Action>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly List<string> _sceneOrder = new List<string>();
		static string _pendingScene;
		internal static Scene _activeScene = new Scene("", -1);

		// ---- host API ----
		public static void RegisterScene(string name, Action build)
		{
			if (!_scenes.ContainsKey(name)) _sceneOrder.Add(name);
			_scenes[name] = build;
		}

		public static void Frame()
		{
			InFrame = true;
			try
			{
				// Time moves by the fixed FrameStep each frame, not by the wall clock as in Unity;
				// with the default 1/60 step and timeScale 0.5, deltaTime is 1/120.
				var step = FrameStep;
				Time.frameCount++;
				Time.unscaledDeltaTime = step; Time.unscaledTime += step;
				Time.deltaTime = step * Time.timeScale; Time.time += Time.deltaTime;
				var calls = _nextFrame.ToArray(); _nextFrame.Clear();
				foreach (var a in calls) Guard(a);
				RunStarts();
				// FixedUpdate runs exactly once per frame here, whatever fixedDeltaTime is, and
				// deltaTime inside it stays the frame step; Unity runs it zero or more times per
				// frame and gives fixedDeltaTime there.
				CallAll("FixedUpdate");
				CallAll("Update");
				RunInvokes();
				StepCoroutines(false);
				CallAll("LateUpdate");
				StepCoroutines(true);
				RunDestroyQueue();
				if (_pendingScene != null) { var n = _pendingScene; _pendingScene = null; LoadSceneNow(n); }
				_objects.RemoveAll(o => o._destroyed);
				_behaviours.RemoveAll(b => b._destroyed);
			}
			finally { InFrame = false; }
		}

		public static bool Run(Func<bool> until, int maxFrames)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0; i < maxFrames && !QuitRequested; i++)
			{
				if (until != null && until()) return true;
				Frame();
				if (Paced) { var wait = (i + 1) * (double)FrameStep - clock.Elapsed.TotalSeconds; if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait)); }
			}
			if (QuitRequested) SendApplicationQuit();
			return until != null && until();
		}

		// A prefab-like object: out of the scene, no lifecycle until it is instantiated. Resources.Load(path) answers it first.
		public static GameObject MakeAsset(GameObject go)
		{
			if (go.activeInHierarchy) Deactivate(go);
			go.transform.SetParentRaw(null); go._asset = true;
			return go;
		}
		public static void AddResource(string path, Object asset)
		{
			if (asset is GameObject go) MakeAsset(go);
			Resources.Folder.Added[path] = asset;
		}

		// A component as a scene or prefab file holds it when its layout is not at hand: each of the engine's own objects that it
		// refers to is a blank placeholder child, and a serialized array, list or string with no value is empty, never null.
		public static void AddPlaceholders(Component component)
		{
			for (var type = component.GetType(); type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetValue(component) is Object existing && existing != null)
						continue;
					var fieldType = field.FieldType;
					if (field.GetValue(component) == null && field.GetCustomAttribute<NonSerializedAttribute>() == null)
					{
						if (fieldType.IsArray)
							field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
						else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>) || fieldType == typeof(string))
							field.SetValue(component, fieldType == typeof(string) ? "" : Activator.CreateInstance(fieldType));
					}
					var isComponent = typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract;
					if (fieldType.Assembly != typeof(Component).Assembly || fieldType != typeof(GameObject) && !isComponent)
						continue;
					var placeholder = new GameObject(field.Name);
					placeholder.transform.SetParent(component.transform);
					if (fieldType == typeof(GameObject))
						field.SetValue(component, placeholder);
					else
						field.SetValue(component, fieldType == typeof(Transform) ? placeholder.transform : placeholder.AddComponent(fieldType));
				}
			}
		}

		// The device pausing or leaving the app, as the engine tells every behaviour.
		public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
		public static void SendApplicationFocus(bool focus) => Broadcast("OnApplicationFocus", focus);
		public static void SendApplicationQuit() => Broadcast("OnApplicationQuit");
		static void Broadcast(string method, params object[] args)
		{
			foreach (var mb in _behaviours.ToArray())
				if (Object.Alive(mb) && Object.Alive(mb._go) && mb._go.activeInHierarchy) Call(mb, method, args);
		}

		public static void Reset()
		{
			// Objects made while others are torn down (in their OnDestroy) go too.
			for (var round = 0; round < 3; round++)
				foreach (var go in _objects.ToArray()) if (Object.Alive(go) && ReferenceEquals(go._transform._parent, null)) DestroyNow(go);
			_objects.Clear(); _behaviours.Clear(); _startQueue.Clear(); _coroutines.Clear(); _destroyQueue.Clear(); _invokes.Clear(); _nextFrame.Clear();
			_scenes.Clear(); _sceneOrder.Clear(); _pendingScene = null; _deferWake = false; _activeScene = new Scene("", -1);
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
			QuitRequested = false;
			Application.ClearLogHandlers();
			PlayerPrefs.Unload();
			Resources.Folder.Clear();
		}

		// ---- scenes ----
		internal static int SceneIndex(string name) => _sceneOrder.IndexOf(name);
		internal static void RequestScene(string name)
		{
			// Outside a frame the scene loads at once; Unity's LoadScene does not finish within
			// the call, only by the next frame.
			if (InFrame) _pendingScene = name; else LoadSceneNow(name);
		}
		static void LoadSceneNow(string name)
		{
			if (name == null || !_scenes.TryGetValue(name, out var build))
			{
				Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			foreach (var go in _objects.ToArray())
				if (Object.Alive(go) && ReferenceEquals(go._transform._parent, null) && !go._dontDestroy && !go._asset) DestroyNow(go);
			_activeScene = new Scene(name, SceneIndex(name));
			// As when the engine loads a scene: every object of the scene exists before the first Awake.
			_deferWake = true;
			try { Guard(build); }
			finally { _deferWake = false; }
			foreach (var go in _objects.ToArray())
				if (Object.Alive(go) && ReferenceEquals(go._transform._parent, null) && go.activeInHierarchy) Activate(go);
			Broadcast("OnLevelWasLoaded", _activeScene.buildIndex);
		}

		// ---- objects and lifecycle ----
		internal static void Register(GameObject go) => _objects.Add(go);
		internal static IEnumerable<GameObject> LiveObjects() => _objects.Where(o => !o._destroyed).ToArray();
		internal static void NextFrame(Action a) => _nextFrame.Add(a);

		internal static Component Construct(Type type, GameObject go)
		{
			var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c._go = go;
			if (c is Behaviour b) b._enabled = true;
			go._components.Add(c);
			if (c is MonoBehaviour mb) _behaviours.Add(mb);
			var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try { ctor?.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return c;
		}

		internal static void Added(MonoBehaviour mb) { if (mb._go.activeInHierarchy) Wake(mb); }

		static bool _deferWake;
		static void Wake(MonoBehaviour mb)
		{
			if (_deferWake) return;
			if (!mb._awoken) { mb._awoken = true; Call(mb, "Awake"); }
			if (!Object.Alive(mb) || !mb._go.activeInHierarchy) return;
			if (mb._enabled && !mb._onEnabled) { mb._onEnabled = true; Call(mb, "OnEnable"); }
			if (!mb._started && !mb._startQueued) { mb._startQueued = true; _startQueue.Add(mb); }
		}

		internal static void Activate(GameObject go)
		{
			foreach (var c in go._components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && Object.Alive(mb)) Wake(mb);
			}
			foreach (var ch in go._transform._children.ToArray())
				if (ch._go._activeSelf && ch._go.activeInHierarchy) Activate(ch._go);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go._components.ToArray())
				if (c is MonoBehaviour mb && Object.Alive(mb))
				{
					StopCoroutines(mb, _ => true);
					if (mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
				}
			foreach (var ch in go._transform._children.ToArray())
				if (ch._go._activeSelf) Deactivate(ch._go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb._enabled) Wake(mb);
			else if (mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (!Object.Alive(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			_destroyQueue.Add((obj, Time.time + t));
		}

		static void RunDestroyQueue()
		{
			if (_destroyQueue.Count == 0) return;
			var due = _destroyQueue.Where(d => d.at <= Time.time).ToList();
			_destroyQueue.RemoveAll(d => d.at <= Time.time);
			foreach (var d in due) if (Object.Alive(d.obj)) DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			switch (obj)
			{
				case GameObject go:
					if (go.activeInHierarchy) Deactivate(go);
					DestroyTree(go);
					go._transform.SetParentRaw(null);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					if (c is MonoBehaviour mb) EndBehaviour(mb, true);
					c._go?._components.Remove(c);
					c._destroyed = true;
					break;
				default:
					obj._destroyed = true;
					break;
			}
		}

		static void DestroyTree(GameObject go)
		{
			if (go._destroyed) return;
			foreach (var c in go._components.ToArray()) if (c is MonoBehaviour mb && Object.Alive(mb)) EndBehaviour(mb, false);
			foreach (var ch in go._transform._children.ToArray()) DestroyTree(ch._go);
			foreach (var c in go._components) c._destroyed = true;
			go._destroyed = true;
		}

		static void EndBehaviour(MonoBehaviour mb, bool disable)
		{
			StopCoroutines(mb, _ => true);
			CancelInvokes(mb, null);
			if (disable && mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
			if (mb._awoken) { mb._awoken = false; Call(mb, "OnDestroy"); }
			mb._destroyed = true;
		}

		static void RunStarts()
		{
			for (int guard = 0; guard < 100 && _startQueue.Count > 0; guard++)
			{
				var batch = _startQueue.ToArray(); var any = false;
				foreach (var mb in batch)
				{
					if (!Object.Alive(mb)) { _startQueue.Remove(mb); continue; }
					if (mb._started || !mb.isActiveAndEnabled) continue;
					mb._started = true; _startQueue.Remove(mb); any = true;
					if (Call(mb, "Start") is IEnumerator e && Object.Alive(mb) && mb._go.activeInHierarchy) StartCoroutine(mb, e, "Start");
				}
				if (!any) break;
			}
		}

		static void CallAll(string method)
		{
			foreach (var mb in _behaviours.ToArray())
				if (mb._started && !mb._destroyed && mb._enabled && mb._go.activeInHierarchy && FindMethod(mb.GetType(), method, 0) != null)
					Call(mb, method);
		}

		// ---- reflection calls ----
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (_methods.TryGetValue((type, name, argc), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && !x.IsAbstract && !x.IsGenericMethodDefinition && x.GetParameters().Length == argc);
			return _methods[(type, name, argc)] = m;
		}
		internal static object Call(Object target, string method, params object[] args)
		{
			var m = FindMethod(target.GetType(), method, args?.Length ?? 0);
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
			catch (Exception e) { Debug.LogException(e, target); }
			return null;
		}
		internal static void CallOn(ScriptableObject so, string method) => Call(so, method);
		static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!Object.Alive(mb) || !mb._go.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{mb?.name}' is inactive!");
				return null;
			}
			var c = new Coroutine { _owner = mb, _root = routine, _method = method };
			c._stack.Push(routine);
			_coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (var c in _coroutines.ToArray())
				if (ReferenceEquals(c._owner, mb) && which(c)) { c._done = true; _coroutines.Remove(c); }
		}

		static void Step(Coroutine c)
		{
			c._lastStep = Time.frameCount; c._endOfFrame = false; c._waitOn = null; c._resumeAt = float.NegativeInfinity;
			while (!c._done)
			{
				if (c._stack.Count == 0) { Finish(c); return; }
				var top = c._stack.Peek(); bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c._owner); Finish(c); return; }
				if (c._done) return;
				if (!moved) { c._stack.Pop(); continue; }
				switch (top.Current)
				{
					case null: return;
					case WaitForSeconds w: c._resumeAt = Time.time + w._seconds; return;
					case WaitForEndOfFrame _: c._endOfFrame = true; return;
					case Coroutine other: if (other._done) continue; c._waitOn = other; return;
					case AsyncOperation op: if (!op.isDone) c._waitOn = op; return;
					case IEnumerator nested: c._stack.Push(nested); continue;
					default: return;
				}
			}
		}
		static void Finish(Coroutine c) { c._done = true; _coroutines.Remove(c); }

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var c in _coroutines.ToArray())
			{
				if (c._done) continue;
				if (!Object.Alive(c._owner)) { Finish(c); continue; }
				if (c._endOfFrame != endOfFrame) continue;
				if (!endOfFrame && c._lastStep == Time.frameCount) continue;
				if (c._resumeAt > Time.time) continue;
				if (c._waitOn is Coroutine w && !w._done) continue;
				if (c._waitOn is AsyncOperation op && !op.isDone) continue;
				Step(c);
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) => _invokes.Add((mb, name, Time.time + time, rate));
		internal static void CancelInvokes(MonoBehaviour mb, string name) => _invokes.RemoveAll(i => ReferenceEquals(i.mb, mb) && (name == null || i.name == name));
		static void RunInvokes()
		{
			foreach (var inv in _invokes.ToArray())
			{
				if (inv.due > Time.time) continue;
				var i = _invokes.IndexOf(inv); if (i < 0) continue;
				if (inv.rate > 0) _invokes[i] = (inv.mb, inv.name, inv.due + inv.rate, inv.rate); else _invokes.RemoveAt(i);
				if (!Object.Alive(inv.mb)) { _invokes.Remove(_invokes.FirstOrDefault(x => ReferenceEquals(x.mb, inv.mb) && x.name == inv.name)); continue; }
				if (FindMethod(inv.mb.GetType(), inv.name, 0) == null) Debug.LogError($"Trying to Invoke method: {inv.mb.GetType().Name}.{inv.name} couldn't be called.");
				else Call(inv.mb, inv.name);
			}
		}
	}
}
