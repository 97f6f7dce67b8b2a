/*
 * Resolves services from two maps: ready instances and implementation types. Get returns a stored
 * instance, or builds the implementation through Create and stores it before calling Inject.
 * Storing first lets properties that refer back to the service resolve to the same object. Inject
 * fills settable public properties of registered types that are still null, then runs each
 * property injector. Registrations should be made before the first Get of a type that needs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MideRel.Ioc
{
	/// <summary>
	/// Small dependency container. A registration maps a service type to an instance or to an
	/// implementation type built once on first Get (singleton): the constructor with the most
	/// resolvable parameters is used, then settable properties of registered types are filled and
	/// the property injectors run.
	/// </summary>
	public class Container
	{
		private readonly Dictionary<Type, Type> _types = new Dictionary<Type, Type>();
		private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
		private readonly List<IPropertyInjector> _propertyInjectors = new List<IPropertyInjector>();

		public void Register<TService, TImplementation>(TImplementation instance) where TImplementation : TService
		{
			// Replaces any earlier instance; Get checks instances first, so this wins over a type
			// registration for the same service.
			_instances[typeof(TService)] = instance;
		}

		public void Register(Type serviceType, Type implementationType)
		{
			if (!serviceType.IsAssignableFrom(implementationType))
			{
				throw new ArgumentException(implementationType + " does not implement " + serviceType);
			}
			// Drops an instance made or given earlier, so the next Get builds the new
			// implementation.
			_instances.Remove(serviceType);
			_types[serviceType] = implementationType;
		}

		public void RegisterPropertyInjector(IPropertyInjector propertyInjector)
		{
			// Null and duplicate injectors are ignored; the rest run in registration order.
			if (propertyInjector != null && !_propertyInjectors.Contains(propertyInjector))
			{
				_propertyInjectors.Add(propertyInjector);
			}
		}

		public bool IsRegistered(Type serviceType)
		{
			return _instances.ContainsKey(serviceType) || _types.ContainsKey(serviceType);
		}

		public T Get<T>()
		{
			return (T)Get(typeof(T));
		}

		public object Get(Type serviceType)
		{
			object instance;
			if (_instances.TryGetValue(serviceType, out instance))
			{
				// Instances given to Register are returned as they are; Get does not run Inject on
				// them.
				return instance;
			}

			Type implementationType;
			if (!_types.TryGetValue(serviceType, out implementationType))
			{
				throw new InvalidOperationException("Nothing registered for " + serviceType);
			}

			instance = Create(implementationType);
			// Example: A has a property of type B, and B one of type A. Get(A) stores A and
			// injects B; B's injection then finds A in _instances instead of building another.
			_instances[serviceType] = instance;
			Inject(instance);
			return instance;
		}

		public void Inject(object instance)
		{
			foreach (var property in instance.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// GetSetMethod(true) accepts non-public setters, so properties with a private set
				// are filled too. A value-type property never reads as null, so it is never set.
				if (property.GetSetMethod(true) != null && property.GetIndexParameters().Length == 0
					&& IsRegistered(property.PropertyType) && property.GetValue(instance, null) == null)
				{
					property.SetValue(instance, Get(property.PropertyType), null);
				}
			}

			foreach (var injector in _propertyInjectors)
			{
				injector.InjectProperties(instance);
			}
		}

		private object Create(Type implementationType)
		{
			// Only public constructors whose parameters are all registered or optional qualify,
			// and the one with the most parameters wins. Example: with (ILog) and (ILog, IClock)
			// and only ILog registered, (ILog) is used, unless IClock is optional.
			var constructor = implementationType.GetConstructors()
				.Where(c => c.GetParameters().All(p => IsRegistered(p.ParameterType) || p.IsOptional))
				.OrderByDescending(c => c.GetParameters().Length)
				.FirstOrDefault();
			if (constructor == null)
			{
				throw new InvalidOperationException("No usable constructor for " + implementationType);
			}

			var arguments = constructor.GetParameters()
				.Select(p => IsRegistered(p.ParameterType) ? Get(p.ParameterType) : p.DefaultValue)
				.ToArray();
			return constructor.Invoke(arguments);
		}
	}
}
