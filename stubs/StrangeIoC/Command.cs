// Stand-in for StrangeIoC (strange.extensions.command): commands bound to signals, run on each dispatch with the signal's values injected by type, alone or in sequence.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.framework.api;

namespace strange.extensions.command.api
{
	public interface ICommandBinding : IBinding
	{
		ICommandBinding To<T>();
		ICommandBinding InSequence();
		ICommandBinding Once();
		ICommandBinding Pooled();
	}

	public interface ICommandBinder
	{
		ICommandBinding Bind<T>();
		ICommandBinding GetBinding<T>();
		void Unbind<T>();
	}
}

namespace strange.extensions.command.impl
{
	using strange.extensions.command.api;
	using strange.extensions.injector.impl;
	using strange.extensions.signal.api;

	public class Command
	{
		internal SignalCommandBinder Binder;
		internal CommandSequence Sequence;
		internal bool Released, Failed, InPool;

		public IInjectionBinder injectionBinder { get; set; }
		public ICommandBinder commandBinder { get; set; }
		public bool retain { get; private set; }

		/// <summary>
		/// An Execute that is not overridden does nothing here, unlike StrangeIoC, whose
		/// Command.Execute throws a CommandException telling that every command must override it.
		/// </summary>
		public virtual void Execute() { }

		public virtual void Retain() { retain = true; }

		// Ends the command; in a sequence the next command starts.
		public virtual void Release()
		{
			retain = false;
			if (Binder != null) Binder.ReleaseCommand(this);
		}

		// Ends the command and stops its sequence.
		public virtual void Fail()
		{
			Failed = true;
			if (Sequence != null) Sequence.Stopped = true;
		}

		internal void Reset() { retain = false; Released = false; Failed = false; InPool = false; Sequence = null; }
	}

	public class CommandBinding : ICommandBinding
	{
		internal readonly Type Signal;
		internal readonly List<Type> Commands = new List<Type>();
		internal bool IsSequence, IsOnce, IsPooled;

		internal CommandBinding(Type signal) { Signal = signal; }

		public object key { get { return Signal; } }
		public object value { get { return Commands.ConvertAll(t => (object)t).ToArray(); } }
		public ICommandBinding To<T>() { Commands.Add(typeof(T)); return this; }
		public ICommandBinding InSequence() { IsSequence = true; return this; }
		public ICommandBinding Once() { IsOnce = true; return this; }
		public ICommandBinding Pooled() { IsPooled = true; return this; }
	}

	// One run of a sequence binding: the next command is made and injected only when the one before it is released.
	internal sealed class CommandSequence
	{
		public CommandBinding Binding;
		public Dictionary<Type, object> Values;
		public int Index;
		public bool Stopped;
	}

	public class SignalCommandBinder : ICommandBinder
	{
		private readonly IInjectionBinder _injectionBinder;
		private readonly Dictionary<Type, CommandBinding> _bindings = new Dictionary<Type, CommandBinding>();
		private readonly Dictionary<Type, Action<IBaseSignal, object[]>> _listeners = new Dictionary<Type, Action<IBaseSignal, object[]>>();
		private readonly Dictionary<Type, Stack<Command>> _pools = new Dictionary<Type, Stack<Command>>();

		public SignalCommandBinder(IInjectionBinder injectionBinder) { _injectionBinder = injectionBinder; }

		// Binding a signal also binds it as a singleton in the injection binder when it is not bound yet.
		public ICommandBinding Bind<T>()
		{
			var signalType = typeof(T);
			CommandBinding binding;
			if (_bindings.TryGetValue(signalType, out binding)) return binding;
			binding = new CommandBinding(signalType);
			_bindings[signalType] = binding;
			if (_injectionBinder.GetBinding(signalType) == null) _injectionBinder.Bind(signalType).ToSingleton();
			var signal = (IBaseSignal)_injectionBinder.GetInstance(signalType);
			Action<IBaseSignal, object[]> listener = (s, args) => ReactTo(signalType, s, args);
			_listeners[signalType] = listener;
			signal.AddListener(listener);
			return binding;
		}

		public ICommandBinding GetBinding<T>()
		{
			CommandBinding binding;
			return _bindings.TryGetValue(typeof(T), out binding) ? binding : null;
		}

		public void Unbind<T>() { Unbind(typeof(T)); }

		private void Unbind(Type signalType)
		{
			_bindings.Remove(signalType);
			Action<IBaseSignal, object[]> listener;
			if (!_listeners.TryGetValue(signalType, out listener)) return;
			_listeners.Remove(signalType);
			var signal = _injectionBinder.GetBinding(signalType) != null ? _injectionBinder.GetInstance(signalType) as IBaseSignal : null;
			if (signal != null) signal.RemoveListener(listener);
		}

		private void ReactTo(Type signalType, IBaseSignal signal, object[] args)
		{
			CommandBinding binding;
			if (!_bindings.TryGetValue(signalType, out binding)) return;
			if (binding.IsOnce) Unbind(signalType);
			var values = new Dictionary<Type, object>();
			var types = signal.GetTypes();
			// Each of the signal's types takes the argument at its position, a second argument of
			// a type already seen is dropped and a null argument is kept, where StrangeIoC throws
			// a SignalException for a repeated type or a null value.
			for (int i = 0; i < types.Count && i < args.Length; i++)
				if (!values.ContainsKey(types[i])) values[types[i]] = args[i];
			if (binding.IsSequence)
			{
				Next(new CommandSequence { Binding = binding, Values = values });
				return;
			}
			foreach (var type in binding.Commands.ToArray()) Run(Make(type, binding, values));
		}

		// Runs at once inside the Release of the command before, so values it binds for the next command are still bound.
		private void Next(CommandSequence seq)
		{
			if (seq.Stopped || seq.Index >= seq.Binding.Commands.Count) return;
			var command = Make(seq.Binding.Commands[seq.Index++], seq.Binding, seq.Values);
			command.Sequence = seq;
			Run(command);
		}

		private Command Make(Type type, CommandBinding binding, Dictionary<Type, object> values)
		{
			var injector = (Injector)_injectionBinder.injector;
			Command command = null;
			Stack<Command> pool;
			if (binding.IsPooled && _pools.TryGetValue(type, out pool) && pool.Count > 0) command = pool.Pop();
			// The signal's values reach only this command's constructor parameters and [Inject]
			// members as overrides, whereas StrangeIoC binds them in the injection binder while
			// the command is made, so other objects made then get them too.
			if (command == null) command = (Command)injector.Construct(type, values);
			command.Reset();
			command.Binder = this;
			command.injectionBinder = _injectionBinder;
			command.commandBinder = this;
			command.InPool = binding.IsPooled;
			injector.Inject(command, values);
			return command;
		}

		private void Run(Command command)
		{
			command.Execute();
			if (!command.retain && !command.Released && !command.Failed) ReleaseCommand(command);
		}

		internal void ReleaseCommand(Command command)
		{
			if (command.Released || command.retain) return;
			command.Released = true;
			var seq = command.Sequence;
			if (command.InPool)
			{
				Stack<Command> pool;
				if (!_pools.TryGetValue(command.GetType(), out pool)) _pools[command.GetType()] = pool = new Stack<Command>();
				pool.Push(command);
			}
			if (seq != null && !command.Failed && !seq.Stopped) Next(seq);
		}
	}
}
