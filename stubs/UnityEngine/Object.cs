// Stand-in for the Unity engine (UnityEngine): Object (identity, destroyed-is-null, Instantiate, Destroy, Find), HideFlags, ScriptableObject, TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideAndDontSave = 61 }

	public class Object
	{
		static int s_nextId;
		readonly int _id = ++s_nextId;
		internal string _name = "";
		internal bool _destroyed;
		public HideFlags hideFlags { get; set; }

		public string name
		{
			get => this is Component c && !ReferenceEquals(c._go, null) ? c._go._name : _name;
			set { if (this is Component c && !ReferenceEquals(c._go, null)) c._go._name = value; else _name = value; }
		}
		/// <summary>
		/// IDs here are positive and count up from 1 in creation order, across all types. Unity
		/// gives objects created at run time negative IDs.
		/// </summary>
		public int GetInstanceID() => _id;
		public override int GetHashCode() => _id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
		public override string ToString() => $"{name} ({GetType().FullName})";

		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
		public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => EngineHost.QueueDestroy(obj, t);
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineHost.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (Alive(go)) go.transform.root.gameObject._dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go._components) if (Alive(c) && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) => Clone(original, null, false, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, (position, rotation));
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, (position, rotation));

		static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (ReferenceEquals(srcGo, null))
			{
				var type = original.GetType();
				var copyCtor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { type }, null);
				var copy = copyCtor != null ? (Object)copyCtor.Invoke(new object[] { original }) : (Object)original.MemberwiseClone();
				copy.InitCopy();
				// Unless a copy constructor ran, the copy is a member-by-member clone. Its private
				// unserialized fields therefore keep the original's values, and reference types
				// among them are shared. Unity's copy of a ScriptableObject takes only the
				// serialized fields and leaves the rest at their initial values.
				if (copy is ScriptableObject)
					try { JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(original), copy); } catch (Exception e) { Debug.LogException(e); }
				copy._name = original._name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo, map);
			foreach (var pair in map)
				if (pair.Value is Component c && !(c is Transform)) CopyFields(pair.Key, c, map, 0);
			var t = root.transform; var st = srcGo.transform;
			root._name = srcGo._name + "(Clone)";
			t.SetParent(parent, false);
			if (at.HasValue) { t.position = at.Value.pos; t.rotation = at.Value.rot; }
			else if (parent != null && worldStays) { t.position = st.position; t.rotation = st.rotation; }
			root._activeSelf = srcGo._activeSelf;
			if (root.activeInHierarchy) EngineHost.Activate(root);
			return ReferenceEquals(original, srcGo) ? root : map[original];
		}

		internal virtual void InitCopy() { _destroyed = false; SetId(this); }
		static readonly FieldInfo IdField = typeof(Object).GetField(nameof(_id), BindingFlags.Instance | BindingFlags.NonPublic);
		static void SetId(Object o) => IdField.SetValue(o, ++s_nextId);

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src._name, src.transform is RectTransform);
			go._activeSelf = false;
			go.tag = src.tag; go.layer = src.layer; go.hideFlags = src.hideFlags;
			map[src] = go; map[src.transform] = go.transform;
			src.transform.CopyLocalTo(go.transform);
			foreach (var c in src._components)
			{
				if (!Alive(c) || c is Transform) continue;
				var nc = go.AddComponentRaw(c.GetType());
				if (nc is Behaviour nb) nb._enabled = ((Behaviour)c)._enabled;
				map[c] = nc;
			}
			foreach (var child in src.transform._children.ToArray())
			{
				var cgo = CloneTree(child.gameObject, map);
				cgo._activeSelf = child.gameObject._activeSelf;
				cgo.transform.SetParentRaw(go.transform);
			}
			return go;
		}

		// The fields a copy carries: the serialized ones (public or [SerializeField], of a type the engine serializes); for the
		// stand-in's own engine types, all of them. The others keep the copy's own initial values.
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] CopiedFields(Type type)
		{
			if (s_fields.TryGetValue(type, out var f)) return f;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				var engine = IsEngineType(t);
				foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!IsDelegate(fi.FieldType) && (engine || (!fi.IsDefined(typeof(NonSerializedAttribute)) && !fi.IsInitOnly && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && Serialized(fi.FieldType))))
						list.Add(fi);
			}
			return s_fields[type] = list.ToArray();
		}
		static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		// Primitives, enums, strings, engine objects and types, [Serializable] types, and arrays and lists of them.
		static bool Serialized(Type t)
		{
			t = Element(t);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsDelegate(Type t) => typeof(Delegate).IsAssignableFrom(Element(t));
		// An array's or a list's element type; any other type itself.
		static Type Element(Type t) => t.IsArray ? t.GetElementType()
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (var fi in CopiedFields(src.GetType()))
				fi.SetValue(dst, Remap(fi.GetValue(src), map, depth));
		}

		// Values as the engine copies them: references into the copied tree point at the copies, collections and serializable objects are new.
		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
			var t = v.GetType();
			// A struct is returned as it is, so engine object references and collections inside a
			// serialized struct still point at the original's targets. Unity's Instantiate also
			// remaps references into the copied tree when they sit inside structs, and it gives
			// them new lists.
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || t.IsValueType || depth > 7) return v;
			if (v is Array a)
			{
				var na = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				var nc = Activator.CreateInstance(t);
				if (nc is IDictionary nd) foreach (DictionaryEntry e in (IDictionary)v) nd[Remap(e.Key, map, depth + 1)] = Remap(e.Value, map, depth + 1);
				else foreach (var e in (IList)v) ((IList)nc).Add(Remap(e, map, depth + 1));
				return nc;
			}
			// The copy is made of the value's runtime type, so a field declared with a base class
			// keeps a derived object's type and fields. Without [SerializeReference], Unity copies
			// such a field by its declared type.
			if (t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t))
			{
				object copy;
				try { copy = Activator.CreateInstance(t, true); } catch (Exception) { return v; }
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so._name = "";
			EngineHost.CallOn(so, "Awake");
			EngineHost.CallOn(so, "OnEnable");
			return so;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes; readonly string _text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _text = text ?? ""; _bytes = System.Text.Encoding.UTF8.GetBytes(_text); }
		internal TextAsset(string name, byte[] bytes) { _name = name; _bytes = bytes; _text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
		public string text => _text;
		public override string ToString() => _text;
	}
}
