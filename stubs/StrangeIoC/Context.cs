// Stand-in for StrangeIoC (strange.extensions.context): contexts that set up their binders, map bindings and launch; ContextView holds one on a scene object.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
	[Flags]
	public enum ContextStartupFlags
	{
		AUTOMATIC = 0,
		MANUAL_MAPPING = 1,
		MANUAL_LAUNCH = 2,
	}

	public interface IContext
	{
		IContext Start();
		void Launch();
		object GetContextView();
		void OnRemove();
	}

	public interface ICrossContextCapable
	{
		IInjectionBinder injectionBinder { get; set; }
	}
}

namespace strange.extensions.context.impl
{
	using strange.extensions.context.api;

	// The order of a start: addCoreComponents (in the constructor), then in Start instantiateCoreComponents, mapBindings, postBindings, Launch.
	public class Context : IContext
	{
		public static IContext firstContext;
		internal static readonly List<Context> Live = new List<Context>();

		protected ContextStartupFlags autoStartup;
		private bool _started;
		private readonly List<View> _pendingViews = new List<View>();

		public object contextView { get; set; }

		public Context(object view, ContextStartupFlags flags)
		{
			// Unlike StrangeIoC, a later context is not added to the first one here; cross-context
			// bindings go through a static table that every injection binder shares.
			if (firstContext == null || firstContext.GetContextView() == null) firstContext = this;
			SetContextView(view);
			Live.Add(this);
			autoStartup = flags;
			addCoreComponents();
			if ((flags & ContextStartupFlags.MANUAL_MAPPING) == 0) Start();
		}

		public Context(object view) : this(view, ContextStartupFlags.AUTOMATIC) { }

		public virtual IContext SetContextView(object view)
		{
			contextView = view;
			return this;
		}

		public virtual object GetContextView() { return contextView; }

		public virtual IContext Start()
		{
			instantiateCoreComponents();
			mapBindings();
			postBindings();
			_started = true;
			var pending = _pendingViews.ToArray();
			_pendingViews.Clear();
			foreach (var view in pending)
				if (view != null && !view.Removed) AddViewNow(view, view.isActiveAndEnabled);
			if ((autoStartup & ContextStartupFlags.MANUAL_LAUNCH) == 0) Launch();
			return this;
		}

		public virtual void Launch() { }

		protected virtual void addCoreComponents() { }
		protected virtual void instantiateCoreComponents() { }
		protected virtual void mapBindings() { }
		protected virtual void postBindings() { }

		// A view that registers before the bindings are made waits until Start has made them.
		internal void AddView(View view, bool enabled)
		{
			if (_started) AddViewNow(view, enabled);
			else _pendingViews.Add(view);
		}

		internal virtual void AddViewNow(View view, bool enabled) { }
		internal virtual void EnableView(View view) { }
		internal virtual void DisableView(View view) { }

		internal virtual void RemoveView(View view) { _pendingViews.RemoveAll(v => ReferenceEquals(v, view)); }

		public virtual void OnRemove()
		{
			Live.Remove(this);
			if (firstContext == this) firstContext = null;
			// Cross-context bindings go with the last context that could share them.
			if (Live.Count == 0) InjectionBinder.CrossContextBindings.Clear();
		}
	}

	// A context whose command binder binds signals to commands; its context view is the GameObject of the MonoBehaviour it was made with.
	public class MVCSContext : Context, ICrossContextCapable
	{
		public IInjectionBinder injectionBinder { get; set; }
		public ICommandBinder commandBinder { get; set; }
		public IMediationBinder mediationBinder { get; set; }

		public MVCSContext(MonoBehaviour view) : base(view) { }
		public MVCSContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags) { }

		public override IContext SetContextView(object view)
		{
			var mb = view as MonoBehaviour;
			contextView = mb != null ? mb.gameObject : view;
			return this;
		}

		protected override void addCoreComponents()
		{
			injectionBinder = new InjectionBinder();
			// StrangeIoC's MVCSContext binds an EventCommandBinder, an event dispatcher and the
			// context view here; this stub makes a SignalCommandBinder and binds only the four
			// values below.
			commandBinder = new SignalCommandBinder(injectionBinder);
			mediationBinder = new MediationBinder(injectionBinder);
			injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder).ToInject(false);
			injectionBinder.Bind<ICommandBinder>().ToValue(commandBinder).ToInject(false);
			injectionBinder.Bind<IMediationBinder>().ToValue(mediationBinder).ToInject(false);
			injectionBinder.Bind<IContext>().ToValue(this).ToInject(false);
		}

		internal override void AddViewNow(View view, bool enabled) { ((MediationBinder)mediationBinder).Add(view, enabled); }
		internal override void EnableView(View view) { ((MediationBinder)mediationBinder).Enable(view); }
		internal override void DisableView(View view) { ((MediationBinder)mediationBinder).Disable(view); }

		internal override void RemoveView(View view)
		{
			base.RemoveView(view);
			((MediationBinder)mediationBinder).Remove(view);
		}

		// Calls the [Deconstruct] methods of the singletons this context made.
		public override void OnRemove()
		{
			base.OnRemove();
			var binder = injectionBinder as InjectionBinder;
			if (binder == null) return;
			foreach (var instance in binder.Singletons()) binder.injector.Uninject(instance);
		}
	}

	public class ContextView : MonoBehaviour
	{
		public IContext context { get; set; }

		protected virtual void OnDestroy()
		{
			if (context != null) context.OnRemove();
		}
	}
}
