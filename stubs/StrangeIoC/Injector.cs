// Stand-in for StrangeIoC (strange.framework.api, strange.extensions.injector): the injection binder, its bindings and the reflection injector.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace strange.framework.api
{
	public interface IBinding
	{
		object key { get; }
		object value { get; }
	}
}

namespace strange.extensions.injector
{
	public class InjectionException : Exception
	{
		public InjectionException(string message, Exception inner = null) : base(message, inner) { }
	}
}

namespace strange.extensions.injector.api
{
	using strange.framework.api;

	public interface IInjector
	{
		object Inject(object target);
		void Uninject(object target);
	}

	public interface IInjectionBinding : IBinding
	{
		IInjectionBinding Bind<T>();
		IInjectionBinding Bind(Type key);
		IInjectionBinding To<T>();
		IInjectionBinding To(object o);
		IInjectionBinding ToValue(object o);
		IInjectionBinding ToSingleton();
		IInjectionBinding ToName(object name);
		IInjectionBinding ToInject(bool value);
		IInjectionBinding CrossContext();
	}

	public interface IInjectionBinder
	{
		IInjector injector { get; }
		IInjectionBinding Bind<T>();
		IInjectionBinding Bind(Type key);
		IInjectionBinding GetBinding<T>();
		IInjectionBinding GetBinding(Type key);
		void Unbind<T>();
		void Unbind(Type key);
		T GetInstance<T>();
		object GetInstance(Type key);
	}
}

namespace strange.extensions.injector.impl
{
	using strange.extensions.injector;
	using strange.extensions.injector.api;

	public class InjectionBinding : IInjectionBinding
	{
		private readonly InjectionBinder _binder;
		internal readonly List<Type> Keys = new List<Type>();
		internal object Name;
		internal Type Concrete;
		internal object Value;
		internal bool HasValue, Singleton, Injected, IsCrossContext, DoInject = true;
		internal InjectionBinding Previous;

		internal InjectionBinding(InjectionBinder binder) { _binder = binder; }

		public object key { get { return Keys.Count > 0 ? Keys[0] : null; } }
		public object value { get { return HasValue ? Value : Concrete; } }

		public IInjectionBinding Bind<T>() { return Bind(typeof(T)); }
		public IInjectionBinding Bind(Type key) { Keys.Add(key); _binder.Register(this, key); return this; }
		public IInjectionBinding To<T>() { return To(typeof(T)); }

		public IInjectionBinding To(object o)
		{
			var type = o as Type;
			if (type == null) return ToValue(o);
			Concrete = type;
			return this;
		}

		public IInjectionBinding ToValue(object o) { Value = o; HasValue = true; Injected = false; return this; }

		public IInjectionBinding ToSingleton()
		{
			Singleton = true;
			// Binding the same singleton again keeps the instance already made (a signal a command binding listens to).
			var p = Previous;
			if (!HasValue && p != null && p.Singleton && p.HasValue && p.Value != null && p.Value.GetType() == (Concrete ?? Keys[0]))
			{ Value = p.Value; HasValue = true; Injected = true; }
			return this;
		}

		public IInjectionBinding ToName(object name)
		{
			foreach (var k in Keys) _binder.Remove(k, Name, this);
			Name = name;
			foreach (var k in Keys) _binder.Register(this, k);
			return this;
		}

		public IInjectionBinding ToInject(bool value) { DoInject = value; return this; }

		public IInjectionBinding CrossContext()
		{
			IsCrossContext = true;
			foreach (var k in Keys) InjectionBinder.CrossContextBindings[(k, Name)] = this;
			return this;
		}
	}

	public class InjectionBinder : IInjectionBinder
	{
		/// <summary>
		/// A static table shared by every binder stands in for StrangeIoC's cross-context binder,
		/// which the first context owns and later contexts reach through it.
		/// </summary>
		internal static readonly Dictionary<(Type, object), InjectionBinding> CrossContextBindings = new Dictionary<(Type, object), InjectionBinding>();
		private readonly Dictionary<(Type, object), InjectionBinding> _bindings = new Dictionary<(Type, object), InjectionBinding>();
		private readonly Injector _injector;

		public InjectionBinder() { _injector = new Injector(this); }

		public IInjector injector { get { return _injector; } }

		public IInjectionBinding Bind<T>() { return Bind(typeof(T)); }
		public IInjectionBinding Bind(Type key) { return new InjectionBinding(this).Bind(key); }

		internal void Register(InjectionBinding b, Type key)
		{
			InjectionBinding old;
			if (_bindings.TryGetValue((key, b.Name), out old) && old != b && b.Previous == null) b.Previous = old;
			_bindings[(key, b.Name)] = b;
		}

		internal void Remove(Type key, object name, InjectionBinding b)
		{
			InjectionBinding old;
			if (_bindings.TryGetValue((key, name), out old) && old == b) _bindings.Remove((key, name));
		}

		public IInjectionBinding GetBinding<T>() { return GetBinding(typeof(T)); }
		public IInjectionBinding GetBinding(Type key) { return Find(key, null); }

		internal InjectionBinding Find(Type key, object name)
		{
			InjectionBinding b;
			if (_bindings.TryGetValue((key, name), out b) || CrossContextBindings.TryGetValue((key, name), out b)) return b;
			return null;
		}

		public void Unbind<T>() { Unbind(typeof(T)); }

		public void Unbind(Type key)
		{
			InjectionBinding b;
			if (!_bindings.TryGetValue((key, null), out b)) return;
			_bindings.Remove((key, null));
			if (b.IsCrossContext) CrossContextBindings.Remove((key, null));
		}

		public T GetInstance<T>() { return (T)GetInstance(typeof(T)); }
		public object GetInstance(Type key) { return GetInstance(key, null); }

		internal object GetInstance(Type key, object name)
		{
			var b = Find(key, name);
			if (b == null)
				throw new InjectionException("StrangeIoC: no binding for " + key.FullName + (name != null ? " named " + name : "") + ".");
			if (b.HasValue)
			{
				if (b.DoInject && !b.Injected && b.Value != null)
				{
					b.Injected = true;
					if (!Injector.WasInjected(b.Value)) _injector.Inject(b.Value);
				}
				return b.Value;
			}
			var concrete = b.Concrete ?? key;
			if (!b.Singleton) return _injector.Create(concrete, null);
			// The instance is kept before it is injected, so singletons that inject each other resolve.
			var instance = _injector.Construct(concrete);
			b.Value = instance; b.HasValue = true; b.Injected = true;
			if (b.DoInject) _injector.Inject(instance, null);
			return instance;
		}

		// Singletons this binder made, for the context's removal.
		internal IEnumerable<object> Singletons()
		{
			return _bindings.Values.Where(b => b.Singleton && b.HasValue && b.Value != null).Select(b => b.Value).Distinct();
		}
	}

	public class Injector : IInjector
	{
		private sealed class Info
		{
			public readonly List<(MemberInfo member, Type type, object name)> Members = new List<(MemberInfo, Type, object)>();
			public readonly List<MethodInfo> PostConstructs = new List<MethodInfo>();
			public readonly List<MethodInfo> Deconstructs = new List<MethodInfo>();
		}

		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, Info> Infos = new Dictionary<Type, Info>();
		private static readonly ConditionalWeakTable<object, object> InjectedObjects = new ConditionalWeakTable<object, object>();
		private readonly InjectionBinder _binder;

		internal Injector(InjectionBinder binder) { _binder = binder; }

		public object Inject(object target) { return Inject(target, null); }

		// Fills [Inject] members (from the overrides first, by declared type), then calls the [PostConstruct] methods.
		public object Inject(object target, IDictionary<Type, object> overrides)
		{
			// A null target gives null here, whereas StrangeIoC's injector throws an
			// InjectionException for it.
			if (target == null) return null;
			InjectedObjects.AddOrUpdate(target, null);
			var info = GetInfo(target.GetType());
			foreach (var m in info.Members)
			{
				object v;
				try { v = Resolve(m.type, m.name, overrides); }
				catch (InjectionException e)
				{ throw new InjectionException("StrangeIoC: cannot inject " + target.GetType().FullName + "." + m.member.Name + ": " + e.Message, e); }
				var p = m.member as PropertyInfo;
				if (p != null) p.SetValue(target, v);
				else ((FieldInfo)m.member).SetValue(target, v);
			}
			// The methods run base class first, then in reflection order within a type;
			// StrangeIoC's [PostConstruct] can take a priority that orders them, and this stub's
			// attribute has none.
			foreach (var pc in info.PostConstructs) Invoke(pc, target);
			return target;
		}

		// An unnamed value from the overrides (a dispatched signal's values, by type), else the bindings.
		private object Resolve(Type type, object name, IDictionary<Type, object> overrides)
		{
			object v;
			return overrides != null && name == null && overrides.TryGetValue(type, out v) ? v : _binder.GetInstance(type, name);
		}

		internal static bool WasInjected(object target)
		{
			object unused;
			return target != null && InjectedObjects.TryGetValue(target, out unused);
		}

		public void Uninject(object target)
		{
			if (target == null) return;
			foreach (var d in GetInfo(target.GetType()).Deconstructs) Invoke(d, target);
		}

		internal object Create(Type type, IDictionary<Type, object> overrides)
		{
			return Inject(Construct(type), overrides);
		}

		// A [Construct] constructor, else the parameterless one, else the one with the fewest parameters; parameters come from the overrides, else the bindings.
		internal object Construct(Type type, IDictionary<Type, object> overrides = null)
		{
			if (type.IsAbstract || type.IsInterface)
				throw new InjectionException("StrangeIoC: " + type.FullName + " is bound to no concrete type.");
			var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(Construct), false))
				?? ctors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault()
				?? ctors.OrderBy(c => c.GetParameters().Length).FirstOrDefault();
			if (ctor == null) throw new InjectionException("StrangeIoC: " + type.FullName + " has no constructor.");
			var args = ctor.GetParameters().Select(p => Resolve(p.ParameterType, null, overrides)).ToArray();
			try { return ctor.Invoke(args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); throw; }
		}

		private static void Invoke(MethodInfo m, object target)
		{
			try { m.Invoke(target, null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
		}

		private static Info GetInfo(Type type)
		{
			lock (Infos)
			{
				Info info;
				if (Infos.TryGetValue(type, out info)) return info;
				info = new Info();
				var chain = new List<Type>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
				var seen = new HashSet<string>();
				foreach (var t in chain)
				{
					foreach (var p in t.GetProperties(Declared))
					{
						// The name comes only from the attribute's name property, since this
						// stub's Inject has no constructor that takes a name as StrangeIoC's does.
						var a = (Inject)Attribute.GetCustomAttribute(p, typeof(Inject), true);
						if (a == null || !seen.Add("p:" + p.Name)) continue;
						MemberInfo target = p;
						if (p.GetSetMethod(true) == null)
							target = t.GetField("<" + p.Name + ">k__BackingField", Declared);
						if (target != null) info.Members.Add((target, p.PropertyType, a.name));
					}
					foreach (var f in t.GetFields(Declared))
					{
						var a = f.GetCustomAttribute<Inject>(true);
						if (a != null) info.Members.Add((f, f.FieldType, a.name));
					}
					foreach (var m in t.GetMethods(Declared))
					{
						if (m.GetParameters().Length != 0) continue;
						var d = m.GetBaseDefinition();
						if (m.IsDefined(typeof(PostConstruct), true) && !info.PostConstructs.Contains(d)) info.PostConstructs.Add(d);
						if (m.IsDefined(typeof(Deconstruct), true) && !info.Deconstructs.Contains(d)) info.Deconstructs.Add(d);
					}
				}
				Infos[type] = info;
				return info;
			}
		}
	}
}
