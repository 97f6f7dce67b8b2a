using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BoardKings.Game.Communication
{
	/// <summary>
	/// As the name implies, this is a <see cref="SerializationBinder"/> implemetation
	/// that allows to serialized/deserialize objects without ever touching the assembly name.
	/// 
	/// This is very useful when there is a need to serialized a library type on one assembly
	/// and deserieize on the other (as was the case in Mingle long timme ago).
	/// </summary>
	internal class AssemblyIgnoringTypedBinder : SerializationBinder
	{
		private readonly bool _ignoreNamespace;
		private Dictionary<string, Type> _typeCache;
		private Dictionary<string, string> _namespaceTranslation;

		public AssemblyIgnoringTypedBinder(bool doTypeStripping = false)
		{
			_ignoreNamespace = doTypeStripping;
			_typeCache = new Dictionary<string, Type>();
			_namespaceTranslation = new Dictionary<string, string>();
		}

		public void RegisterNamespaceTranslation(string source, string target)
		{
			_namespaceTranslation[source] = target;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			if (_ignoreNamespace)
			{
				// With namespaces ignored, "A.B.Foo" becomes "Foo" before the lookup. The
				// translation below then runs on that short name.
				int lastIndexOfDot = typeName.LastIndexOf(".");
				if (lastIndexOfDot != -1)
				{
					typeName = typeName.Substring(lastIndexOfDot + 1);
				}
			}

			Type type;
			// Results are cached by type name, including null for names that do not resolve, so a
			// failed lookup is not retried.
			if (!_typeCache.TryGetValue(typeName, out type))
			{
				var tranlaterTypeNamespaceName = GetTranlaterTypeNamespaceName(typeName);
				// Type.GetType without an assembly-qualified name only searches the calling
				// assembly and mscorlib.
				type = Type.GetType(tranlaterTypeNamespaceName);
				_typeCache[typeName] = type;
			}

			return type;
		}

		private string GetTranlaterTypeNamespaceName(string fullTypeName)
		{
			foreach (var existingNamespacePair in _namespaceTranslation)
			{
				// The first matching prefix wins; dictionary order is not defined, so overlapping
				// prefixes give unpredictable results. Replace swaps every occurrence, not only
				// the prefix.
				if (fullTypeName.StartsWith(existingNamespacePair.Key))
				{
					return fullTypeName.Replace(existingNamespacePair.Key, existingNamespacePair.Value);
				}
			}

			return fullTypeName;
		}
	}
}
