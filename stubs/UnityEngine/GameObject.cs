// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour (object tree and component look-ups).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _dontDestroy, _asset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
		{
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			_name = name;
			_transform = rect ? new RectTransform() : new Transform();
			_transform._go = this;
			_components.Add(_transform);
			EngineHost.Register(this);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any tag is accepted here; Unity throws when the tag is not defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Takes any number here; Unity accepts only layers 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && !_destroyed && (ReferenceEquals(_transform._parent, null) ? !_asset : _transform._parent._go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed) return;
			var was = activeInHierarchy;
			_activeSelf = value;
			var now = activeInHierarchy;
			if (!was && now) EngineHost.Activate(this);
			else if (was && !now) EngineHost.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (_destroyed) return null;
			if (type == typeof(RectTransform) || type == typeof(Transform)) { if (type == typeof(RectTransform) && !(_transform is RectTransform)) ReplaceTransform(); return _transform; }
			// Only m_Type0 of each attribute is read here; Unity also adds the attribute's m_Type1
			// and m_Type2.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = AddComponentRaw(type);
			if (c is MonoBehaviour mb) EngineHost.Added(mb);
			return c;
		}
		internal Component AddComponentRaw(Type type)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError($"AddComponent: cannot add '{type.Name}'"); return null; }
			var c = (Component)EngineHost.Construct(type, this);
			return c;
		}
		void ReplaceTransform()
		{
			var old = _transform; var rt = new RectTransform { _go = this };
			old.CopyLocalTo(rt);
			rt._parent = old._parent;
			if (!ReferenceEquals(old._parent, null)) old._parent._children[old._parent._children.IndexOf(old)] = rt;
			rt._children.AddRange(old._children);
			foreach (var ch in rt._children) ch._parent = rt;
			_components[_components.IndexOf(old)] = rt;
			_transform = rt; old._destroyed = true;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (var c in _components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		internal Component[] GetComponents(Type type) => _components.Where(c => Alive(c) && type.IsInstanceOfType(c)).ToArray();
		public T GetComponentInChildren<T>() => (T)(object)InChildren(typeof(T), false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (var c in GetComponents(type)) yield return c;
			foreach (var ch in _transform._children.ToArray())
				foreach (var c in ch._go.InChildren(type, includeInactive)) yield return c;
		}
		public T GetComponentInParent<T>()
		{
			for (var t = _transform; !ReferenceEquals(t, null); t = t._parent)
				if (t._go.activeInHierarchy && t._go.GetComponent(typeof(T)) is Component c) return (T)(object)c;
			return default;
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			var path = name.TrimStart('/'); var slash = path.IndexOf('/');
			foreach (var go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (slash < 0) { if (go._name == name) return go; continue; }
				if (!ReferenceEquals(go._transform._parent, null) || go._name != path.Substring(0, slash)) continue;
				var t = go._transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _go;
		public GameObject gameObject => _go;
		public Transform transform => _go?._transform;
		public T GetComponent<T>() => _go.GetComponent<T>();
		public T[] GetComponents<T>() => _go.GetComponents<T>();
		public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && Alive(_go) && _go.activeInHierarchy) EngineHost.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled => _enabled && Alive(_go) && _go.activeInHierarchy;
	}
}
