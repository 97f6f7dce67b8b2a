// Stand-in for the Unity engine (UnityEngine): Resources, ResourceRequest and AssetBundle, read from a data folder of files (EngineHost.ResourcesPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Loads "<path>.<ext>" under a root folder: TextAsset from .txt/.json/.bytes, a ScriptableObject from .json, a GameObject
	// with the components and named children a .prefab names, anything else as a blank placeholder of the asked type named
	// after the file; a missing file gives null.
	internal sealed class AssetFolder
	{
		static readonly string[] TextExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
		readonly Func<string> _root; readonly bool _anywhere;
		readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();
		internal readonly Dictionary<string, Object> Added = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal AssetFolder(Func<string> root, bool anywhere = false) { _root = root; _anywhere = anywhere; }
		internal void Clear() { _cache.Clear(); Added.Clear(); }

		// Names match without regard to case; "name" matches "name.ext" (if extOk) or the exact file name with its extension.
		string FindFile(string path, Func<string, bool> extOk, bool anywhere)
		{
			var rel = path.Replace('\\', '/').Trim('/');
			var name = Path.GetFileName(rel);
			var dir = ResolveDir(_root(), Path.GetDirectoryName(rel));
			bool Match(string f) => Path.GetFileName(f).Equals(name, StringComparison.OrdinalIgnoreCase)
				|| (Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase) && extOk(Path.GetExtension(f).ToLowerInvariant()));
			var hit = dir == null ? null : Directory.EnumerateFiles(dir).Where(Match).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
			if (hit == null && anywhere && Directory.Exists(_root()))
				hit = Directory.EnumerateFiles(_root(), "*", SearchOption.AllDirectories).Where(Match).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
			return hit;
		}
		static string ResolveDir(string root, string rel)
		{
			var dir = root;
			if (!Directory.Exists(dir)) return null;
			foreach (var part in (rel ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				var exact = Path.Combine(dir, part);
				dir = Directory.Exists(exact) ? exact : Directory.EnumerateDirectories(dir).FirstOrDefault(d => Path.GetFileName(d).Equals(part, StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			return dir;
		}
		internal string[] AllNames() => Directory.Exists(_root())
			? Directory.EnumerateFiles(_root(), "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(_root(), f).Replace('\\', '/').ToLowerInvariant()).OrderBy(n => n, StringComparer.Ordinal).ToArray()
			: new string[0];

		internal Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			type = type ?? typeof(Object);
			if (Added.TryGetValue(path, out var added)) return Convert(added, type);
			if (_cache.TryGetValue((path, type), out var hit) && hit) return hit;
			var o = Read(path, type);
			if (o != null) _cache[(path, type)] = o;
			return o;
		}

		static Object Convert(Object o, Type type)
		{
			if (type.IsInstanceOfType(o)) return o;
			if (o is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
			return null;
		}

		Object Read(string path, Type type)
		{
			bool wantsText = type == typeof(TextAsset), wantsSo = typeof(ScriptableObject).IsAssignableFrom(type);
			var file = FindFile(path, ext => wantsText ? TextExt.Contains(ext) : !wantsSo || ext == ".json" || ext == ".asset", _anywhere);
			if (file == null) return null;
			var name = Path.GetFileNameWithoutExtension(file); var ext = Path.GetExtension(file).ToLowerInvariant();
			if (type == typeof(Object)) type = TextExt.Contains(ext) ? typeof(TextAsset) : ext == ".mat" ? Type.GetType("UnityEngine.Material") ?? typeof(GameObject) : typeof(GameObject);
			if (type == typeof(TextAsset)) return new TextAsset(name, File.ReadAllBytes(file));
			if (wantsSo)
			{
				if (type.IsAbstract) { Debug.LogError($"Resources: cannot make an abstract {type.Name} from {file}"); return null; }
				var so = ScriptableObject.CreateInstance(type); so._name = name;
				JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
				return so;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = EngineHost.MakeAsset(new GameObject(name));
				if (ext == ".prefab") ReadPrefab(go, File.ReadAllLines(file));
				if (type == typeof(GameObject)) return go;
				return type.IsAbstract ? null : go.AddComponent(type);
			}
			if (type.IsAbstract || type.IsInterface) return null;
			Object obj;
			var ctor = type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
				.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
			try { obj = (Object)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray()); }
			catch (Exception) { obj = (Object)RuntimeHelpers.GetUninitializedObject(type); }
			obj._name = name;
			return obj;
		}

		// A prefab file names its components' full type names, one a line; "name: types" is a child of that name with those
		// components, which fills the view's serialized field of that name (an array field takes one element a line, in
		// order); "name/inner: types" is a child of that child, which fills its components' field "inner" the same way;
		// "name: types > Method" also gives the child's button a persistent click call to the public method of that name on
		// the component of the child's parent that has it. Each component gets blank placeholders for the rest.
		static void ReadPrefab(GameObject go, string[] lines)
		{
			static Type Find(string typeName) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
			var components = new List<Component>();
			var children = new List<(GameObject parent, string path, GameObject child)>();
			foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				var colon = line.IndexOf(':');
				var owner = go;
				if (colon >= 0)
				{
					var path = line.Substring(0, colon).Trim();
					var slash = path.LastIndexOf('/');
					var parent = slash < 0 ? go : children.Last(c => c.path == path.Substring(0, slash)).child;
					owner = new GameObject(path.Substring(slash + 1));
					owner.transform.SetParent(parent.transform);
					children.Add((parent, path, owner));
				}
				var call = line.IndexOf('>');
				foreach (var typeName in line.Substring(colon + 1, (call < 0 ? line.Length : call) - colon - 1).Split(' ', StringSplitOptions.RemoveEmptyEntries))
					components.Add(owner.AddComponent(Find(typeName)));
				if (call < 0) continue;
				var method = line.Substring(call + 1).Trim();
				var target = owner.transform.parent.GetComponents<Component>().First(c => c.GetType().GetMethod(method, Type.EmptyTypes) != null);
				owner.GetComponent<UI.Button>().onClick.AddPersistentCall(target, method);
			}
			foreach (var holder in children.Select(c => c.child).Prepend(go))
				foreach (var view in holder.GetComponents<Component>())
					for (var t = view.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
						foreach (var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
						{
							var named = children.Where(c => c.parent == holder && c.child.name == field.Name).Select(c => c.child).ToArray();
							if (named.Length == 0 || !field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
							var elementType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
							var parts = named.Select(c => elementType == typeof(GameObject) ? (object)c : c.GetComponent(elementType)).ToArray();
							if (!field.FieldType.IsArray) { field.SetValue(view, parts[0]); continue; }
							var array = Array.CreateInstance(elementType, parts.Length);
							Array.Copy(parts, array, parts.Length);
							field.SetValue(view, array);
						}
			foreach (var component in components) EngineHost.AddPlaceholders(component);
		}

		internal Object[] LoadAll(string path, Type type)
		{
			var dir = Path.Combine(_root(), (path ?? "").Replace('\\', '/'));
			var found = new List<Object>();
			var prefix = string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/";
			foreach (var a in Added) if (a.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) { var c = Convert(a.Value, type); if (c != null) found.Add(c); }
			if (!Directory.Exists(dir)) { var one = Load(path, type); if (one != null) found.Add(one); return found.ToArray(); }
			var names = Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories)
				.Select(f => Path.Combine(Path.GetRelativePath(_root(), Path.GetDirectoryName(f)), Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
				.Distinct().OrderBy(n => n, StringComparer.Ordinal);
			foreach (var n in names) { var o = Load(n, type); if (o != null) found.Add(o); }
			return found.ToArray();
		}
	}

	public static class Resources
	{
		internal static readonly AssetFolder Folder = new AssetFolder(() => EngineHost.ResourcesPath);

		public static Object Load(string path) => Folder.Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance) => Folder.Load(path, systemTypeInstance);
		public static T Load<T>(string path) where T : Object => Folder.Load(path, typeof(T)) as T;
		public static T[] LoadAll<T>(string path) where T : Object => Folder.LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest();
			EngineHost.NextFrame(() => { r._asset = Folder.Load(path, type); r.Complete(); });
			return r;
		}
		/// <summary>
		/// Does nothing; Unity frees the asset's memory, so here the object stays loaded and stays
		/// cached.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			EngineHost.NextFrame(op.Complete);
			return op;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object _asset;
		public Object asset => _asset;
	}

	public class AssetBundleRequest : ResourceRequest { }

	public class AssetBundle : Object
	{
		AssetFolder _folder;
		/// <summary>
		/// Only a directory is accepted, and its files are read as the bundle's assets; a path to a
		/// bundle file gives null here, whereas Unity loads bundle archives from files.
		/// </summary>
		public static AssetBundle LoadFromFile(string path)
			=> Directory.Exists(path) ? new AssetBundle { _folder = new AssetFolder(() => path, true), _name = Path.GetFileName(path.TrimEnd('/', '\\')) } : null;
		public string[] GetAllAssetNames() => _folder.AllNames();
		public Object LoadAsset(string name) => _folder.Load(name, typeof(Object));
		public Object LoadAsset(string name, Type type) => _folder.Load(name, type);
		/// <summary>
		/// Returns at most the main asset; Unity also returns the sub-assets stored with it, such
		/// as the sprites of a texture.
		/// </summary>
		public Object[] LoadAssetWithSubAssets(string name, Type type) { var o = _folder.Load(name, type); return o == null ? new Object[0] : new[] { o }; }
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var r = new AssetBundleRequest();
			EngineHost.NextFrame(() => { r._asset = _folder.Load(name, type); r.Complete(); });
			return r;
		}
		/// <summary>
		/// The argument is ignored: the folder's cache and added assets are dropped and the bundle
		/// marked destroyed, but objects already loaded are not destroyed as Unity does when
		/// unloadAllLoadedObjects is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { _folder.Clear(); _destroyed = true; }
	}
}
