// Stand-in for StrangeIoC (strange.extensions.mediation): views register with the context above them; the mediation binder injects them and adds their mediators.
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.mediation.api
{
	/// <summary>
	/// Only To is offered here; the StrangeIoC binding also has ToAbstraction, which lets a
	/// mediator receive the view under another type.
	/// </summary>
	public interface IMediationBinding
	{
		IMediationBinding To<T>();
	}

	public interface IMediationBinder
	{
		IMediationBinding Bind<T>();
	}
}

namespace strange.extensions.mediation.impl
{
	using strange.extensions.mediation.api;

	public class View : MonoBehaviour
	{
		internal Context RegisteredContext;
		internal bool Removed;

		// Registers in Awake, or in Start when no context was found in Awake.
		protected virtual void Awake() { Register(false); }

		protected virtual void Start() { Register(true); }

		protected virtual void OnEnable()
		{
			if (RegisteredContext != null) RegisteredContext.EnableView(this);
		}

		protected virtual void OnDisable()
		{
			if (RegisteredContext != null) RegisteredContext.DisableView(this);
		}

		protected virtual void OnDestroy()
		{
			Removed = true;
			if (RegisteredContext != null) RegisteredContext.RemoveView(this);
		}

		private void Register(bool enabledAlready)
		{
			if (RegisteredContext != null || Removed) return;
			var context = FindContext(enabledAlready);
			if (context == null) return;
			RegisteredContext = context;
			context.AddView(this, enabledAlready && isActiveAndEnabled);
		}

		// The context of the nearest ContextView up the parents (also while that context is still being made), else (from Start) the first context.
		private Context FindContext(bool orFirst)
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var cv = t.GetComponent<ContextView>();
				if (cv == null) continue;
				if (cv.context is Context) return (Context)cv.context;
				var making = Context.Live.Find(c => ReferenceEquals(c.GetContextView(), t.gameObject));
				if (making != null) return making;
			}
			return orFirst ? Context.firstContext as Context : null;
		}
	}

	public class Mediator : MonoBehaviour
	{
		public virtual void PreRegister() { }
		public virtual void OnRegister() { }
		public virtual void OnRemove() { }
		public virtual void OnEnabled() { }
		public virtual void OnDisabled() { }
	}

	public class MediationBinding : IMediationBinding
	{
		internal readonly List<Type> Mediators = new List<Type>();
		public IMediationBinding To<T>() { Mediators.Add(typeof(T)); return this; }
	}

	public class MediationBinder : IMediationBinder
	{
		private readonly IInjectionBinder _injectionBinder;
		private readonly Dictionary<Type, MediationBinding> _bindings = new Dictionary<Type, MediationBinding>();
		private readonly Dictionary<View, List<Mediator>> _mediators = new Dictionary<View, List<Mediator>>(ReferenceEqualityComparer.Instance);

		public MediationBinder(IInjectionBinder injectionBinder) { _injectionBinder = injectionBinder; }

		public IMediationBinding Bind<T>()
		{
			MediationBinding binding;
			if (!_bindings.TryGetValue(typeof(T), out binding)) _bindings[typeof(T)] = binding = new MediationBinding();
			return binding;
		}

		// Injects the view, then adds each mediator bound to its exact type to its object, injects it with the view and registers it.
		internal void Add(View view, bool enabled)
		{
			var injector = (Injector)_injectionBinder.injector;
			injector.Inject(view);
			MediationBinding binding;
			if (!_bindings.TryGetValue(view.GetType(), out binding)) return;
			var viewValues = new Dictionary<Type, object>();
			for (var t = view.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) viewValues[t] = view;
			var list = new List<Mediator>();
			_mediators[view] = list;
			foreach (var type in binding.Mediators)
			{
				var mediator = (Mediator)view.gameObject.AddComponent(type);
				list.Add(mediator);
				injector.Inject(mediator, viewValues);
				mediator.PreRegister();
				mediator.OnRegister();
			}
			if (enabled) Enable(view);
		}

		internal void Enable(View view)
		{
			List<Mediator> list;
			if (_mediators.TryGetValue(view, out list)) foreach (var m in list.ToArray()) m.OnEnabled();
		}

		internal void Disable(View view)
		{
			List<Mediator> list;
			if (_mediators.TryGetValue(view, out list)) foreach (var m in list.ToArray()) m.OnDisabled();
		}

		internal void Remove(View view)
		{
			List<Mediator> list;
			if (_mediators.TryGetValue(view, out list))
			{
				_mediators.Remove(view);
				foreach (var m in list)
				{
					m.OnRemove();
					if (m != null) UnityEngine.Object.Destroy(m);
				}
			}
			_injectionBinder.injector.Uninject(view);
		}
	}
}
