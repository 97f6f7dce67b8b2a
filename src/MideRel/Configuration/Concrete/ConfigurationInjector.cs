/*
 * For each property that qualifies, the injector asks the manager through reflection for that
 * type's configuration, so injected objects share the manager's cached instances rather than
 * loading their own.
 */
using System;
using System.Reflection;
using MideRel.Configuration.Interfaces;
using MideRel.Ioc;

namespace MideRel.Configuration.Concrete
{
	/// <summary>
	/// Container property injector: fills each empty, settable property whose type is a
	/// configuration class with the manager's shared instance.
	/// </summary>
	public class ConfigurationInjector : IPropertyInjector
	{
		/// <summary>
		/// This is looked up once as an open generic method and closed per property type with
		/// MakeGenericMethod, because the type is known only at run time.
		/// </summary>
		private static readonly MethodInfo GetConfigurationMethod = typeof(IConfigurationManager).GetMethod("GetConfiguration");

		private readonly IConfigurationManager _configurationManager;

		public ConfigurationInjector(IConfigurationManager configurationManager)
		{
			_configurationManager = configurationManager;
		}

		public void InjectProperties(object instance)
		{
			if (instance == null)
			{
				return;
			}

			foreach (var property in instance.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Struct types, properties with no setter of any access and already set properties
				// are skipped, so a preset value is kept. Indexers are tested before GetValue
				// because GetValue with a null index list throws on them.
				if (!typeof(IConfigurable).IsAssignableFrom(property.PropertyType) || !property.PropertyType.IsClass
					|| property.GetSetMethod(true) == null || property.GetIndexParameters().Length > 0
					|| property.GetValue(instance, null) != null)
				{
					continue;
				}

				var configuration = GetConfigurationMethod.MakeGenericMethod(property.PropertyType).Invoke(_configurationManager, null);
				property.SetValue(instance, configuration, null);
			}
		}
	}
}
