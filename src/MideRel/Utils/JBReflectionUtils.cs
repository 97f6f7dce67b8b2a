using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MideRel.Utils
{
	public static class JBReflectionUtils
	{
		/// <summary>
		/// Finds all types that derive from T in the executing assembly
		/// </summary>
		public static IEnumerable<Type> FindDerivedTypes<T>()
		{
			return FindDerivedTypes(typeof(T));
		}

		/// <summary>
		/// Finds all types that derive from baseType in the executing assembly
		/// </summary>
		public static IEnumerable<Type> FindDerivedTypes(Type baseType)
		{
			return FindDerivedTypes(Assembly.GetExecutingAssembly(), baseType);
		}

		/// <summary>
		/// Finds all types in assembly that derive from T
		/// </summary>
		public static IEnumerable<Type> FindDerivedTypes<T>(Assembly assembly)
		{
			return FindDerivedTypes(assembly, typeof(T));
		}

		/// <summary>
		/// Finds all types that derive from baseType in assembly
		/// </summary>
		public static IEnumerable<Type> FindDerivedTypes(Assembly assembly, Type baseType)
		{
			// Returns null, not an empty sequence, for a null assembly. The filter is lazy and
			// runs only when enumerated.
			if(assembly == null)
			{
				return null;
			}
			// baseType itself is included, because IsDeriving treats a type as deriving from
			// itself.
			return assembly.GetTypes().Where(t => IsDeriving(t, baseType));
		}

		/// <summary>
		/// Determins if the given child type inherits the parent type. This uses IsInheriting and IsImplementing depending on what parent is
		/// </summary>
		public static bool IsDeriving(Type child, Type parent)
		{
			ArgumentValidator.AssertNotNull(child, "child");
			ArgumentValidator.AssertNotNull(parent, "parent");

			// A type always counts as deriving from itself.
			if(child == parent)
			{
				return true;
			}

			if(parent.IsInterface)
			{
				return IsImplementing(child, parent);
			}

			if(parent.IsClass)
			{
				return IsInheriting(child, parent);
			}

			// A parent that is neither interface nor class, such as a struct, only matches itself.
			return false;
		}

		/// <summary>
		/// Determines if the given child type inherits the parent type.
		/// </summary>
		public static bool IsInheriting(Type child, Type parent)
		{
			return GetInheritingType(child, parent) != null;
		}

		/// <summary>
		/// Gets the type in our heirarcy that is our generic base.
		/// This allows us to determine who we derived from.
		/// </summary>
		public static Type GetInheritingType(Type child, Type parent)
		{
			ArgumentValidator.AssertNotNull(child, "child");
			ArgumentValidator.AssertNotNull(parent, "parent");
			if(!parent.IsClass)
			{
				return null;	
			}
			// This check matches a parent that is not an open generic.
			if(parent.IsAssignableFrom(child) && child != parent)
			{
				return parent;
			}
			// Walks base types comparing open generic definitions. Example: for class A :
			// Base<int> and parent typeof(Base<>), this returns Base<int>. The walk stops before
			// object.
			for(; child != null && child != typeof(object); child = child.BaseType)
			{
				Type fromType = child.IsGenericType ? child.GetGenericTypeDefinition() : child;
				if(parent == fromType)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Determines based on type if child type implements parent
		/// </summary>
		public static bool IsImplementing(Type child, Type parentInterface)
		{
			ArgumentValidator.AssertNotNull(child, "child");
			ArgumentValidator.AssertNotNull(parentInterface, "parent");
			if(!parentInterface.IsInterface)
			{
				return false;
			}
			// An open generic interface matches by definition, so IList<> matches any IList<T>. A
			// non-generic interface needs exact membership.
			bool isGenericInterface = parentInterface.IsGenericType;
			Type[] childInterfaces = child.GetInterfaces();
			if(!isGenericInterface)
			{
				return childInterfaces.Contains(parentInterface);
			}
			bool implementsGeneric = false;
			for(int i = 0; i < childInterfaces.Length; ++i)
			{
				Type childInterface = childInterfaces[i];
				if(!childInterface.IsGenericType)
				{
					continue;
				}
				if(childInterface.GetGenericTypeDefinition() == parentInterface)
				{
					implementsGeneric = true;
					break;
				}
			}
			return implementsGeneric;
		}


		/// <summary>
		/// Type extension to determine if we derive from the given generic base type
		/// Example: obj.Type.IsDerivingFrom<BaseType>()
		/// </summary>
		public static bool IsDerivingFrom<T>(this Type source)
		{
			return IsDeriving(source, typeof(T));
		}

		/// <summary>
		/// Type extension to determine if we derive from the given base type
		/// Example: obj.Type.IsDerivingFrom(typeof(BaseType))
		/// </summary>
		public static bool IsDerivingFrom(this Type source, Type fromType)
		{
			return IsDeriving(source, fromType);
		}

		/// <summary>
		/// Needs a public parameterless constructor. Abstract classes, interfaces and structs give
		/// false.
		/// </summary>
		public static bool IsDefaultConstructable(Type toCheck)
		{
			return toCheck.IsClass && !toCheck.IsAbstract && toCheck.GetConstructor(new Type[]
			{
			}) != null;
		}
	}
}
