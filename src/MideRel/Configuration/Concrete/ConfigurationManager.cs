/*
 * GetConfiguration is the only entry point: it calls Load once per type, caches the result, then
 * runs Apply so configurations that are appliers can adjust the others. Load is virtual so a
 * subclass can read the data another way. The nested resolver is what lets the JSON reach
 * non-public setters and fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace MideRel.Configuration.Concrete
{
	/// <summary>
	/// Reads each configuration class once from the TextAsset "Configuration/{ClassName}" (JSON)
	/// and keeps that instance for every later caller. Public properties, settable properties with
	/// non-public setters and private [SerializeField] fields are filled by name.
	/// </summary>
	public class ConfigurationManager : IConfigurationManager
	{
		public const string RESOURCES_FOLDER = "Configuration/";

		private readonly Dictionary<Type, IConfigurable> _configurations = new Dictionary<Type, IConfigurable>();
		private readonly List<IConfigurableApplier> _appliers = new List<IConfigurableApplier>();
		private readonly object _lock = new object();

		/// <summary>
		/// Replace makes JSON values overwrite objects and lists that a constructor already built
		/// instead of merging into them. Ignore skips JSON keys that have no matching member
		/// instead of failing the read.
		/// </summary>
		public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
		{
			ContractResolver = new ConfigurationContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore
		};

		public T GetConfiguration<T>() where T : class, IConfigurable
		{
			lock (_lock)
			{
				IConfigurable configuration;
				// A failed load is cached as null too, so a missing or broken asset is read and
				// logged only once and later calls return null.
				if (!_configurations.TryGetValue(typeof(T), out configuration))
				{
					configuration = Load<T>();
					_configurations[typeof(T)] = configuration;
					// Apply runs after the entry is stored, which is why Apply's loop has to skip
					// the new configuration itself.
					if (configuration != null)
					{
						Apply(configuration);
					}
				}
				return (T)configuration;
			}
		}

		protected virtual T Load<T>() where T : class, IConfigurable
		{
			// Only the class name is used, not the namespace, so BuildConfiguration reads
			// Configuration/BuildConfiguration.
			var textAsset = Resources.Load<TextAsset>(RESOURCES_FOLDER + typeof(T).Name);
			if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
			{
				JalsaVio.Log("No configuration data for {0}", LogLevelType.Warn, typeof(T).Name);
				return null;
			}

			try
			{
				return JsonConvert.DeserializeObject<T>(textAsset.text, SerializerSettings);
			}
			catch (Exception e)
			{
				JalsaVio.Log("Unable to read configuration {0}: {1}", LogLevelType.Exception, typeof(T).Name, e);
				return null;
			}
		}

		/// <summary>
		/// Each loaded applier adjusts every configuration, the ones loaded before it included.
		/// </summary>
		private void Apply(IConfigurable configuration)
		{
			// Each applier always applies to itself. Example: loading C and then applier A gives
			// A.Apply(C) in the first loop, then A.Apply(A). Loading A and then C gives
			// A.Apply(A), then A.Apply(C).
			var applier = configuration as IConfigurableApplier;
			if (applier != null)
			{
				_appliers.Add(applier);
				foreach (var loaded in _configurations.Values)
				{
					// Null entries are cached failed loads.
					if (loaded != null && loaded != configuration)
					{
						applier.ApplyConfiguration(loaded);
					}
				}
			}

			foreach (var loadedApplier in _appliers)
			{
				loadedApplier.ApplyConfiguration(configuration);
			}
		}

		private class ConfigurationContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = base.GetSerializableMembers(objectType);
				// Base types are walked one by one because GetFields never returns a base class's
				// private fields from the derived type.
				for (var type = objectType; type != null && type != typeof(object); type = type.BaseType)
				{
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.IsDefined(typeof(SerializeField), true) && !members.Contains(field))
						{
							members.Add(field);
						}
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				var propertyInfo = member as PropertyInfo;
				// The base resolver leaves a property with a non-public setter, such as { get;
				// private set; }, unwritable. Any setter found here makes it writable again.
				if (propertyInfo != null && !property.Writable && propertyInfo.GetSetMethod(true) != null)
				{
					property.Writable = true;
				}
				else if (member is FieldInfo)
				{
					property.Readable = true;
					property.Writable = true;
				}
				return property;
			}
		}
	}
}
