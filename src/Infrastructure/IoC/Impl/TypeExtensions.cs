using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Infrastructure.IoC.Impl
{
	public static class TypeExtensions
	{
		public static bool IsConcrete(this Type type)
		{
			// Open generics count as not concrete: List<> is excluded, List<int> is not.
			return !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;
		}

		public static bool HasConstructors(this Type type)
		{
			// GetConstructors without flags lists only public instance constructors, so a type
			// with only private ones gives false.
			return type.GetConstructors().Length > 0;
		}

		public static IEnumerable<Type> AllInterfaces(this Type type)
		{
			return type.GetInterfaces();
		}

		public static bool IsAssignableTo(this Type type, Type other)
		{
			// IsAssignableFrom with the operands swapped:
			// typeof(string).IsAssignableTo(typeof(object)) is true.
			return other.IsAssignableFrom(type);
		}

		/// <summary>
		/// True when the type derives from a closed form of the generic base class template.
		/// </summary>
		public static bool Closes(this Type type, Type template)
		{
			// For an interface template this also counts implemented interfaces.
			return type.FindInterfacesThatClose(template).Any();
		}

		public static bool ImplementsInterfaceTemplate(this Type type, Type template)
		{
			// Pass the open form, such as typeof(IEnumerable<>); a closed one never matches.
			return type.GetInterfaces().Any(x => x.IsGenericType && x.GetGenericTypeDefinition() == template);
		}

		/// <summary>
		/// The closed forms of the template that the type implements, or, for a class template, the
		/// closed base classes.
		/// </summary>
		public static IEnumerable<Type> FindInterfacesThatClose(this Type type, Type template)
		{
			if (template.IsInterface)
				return type.GetInterfaces().Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == template);

			var result = new List<Type>();
			// Walks the base classes up to object; the type itself is not checked.
			for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
				if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == template)
					result.Add(baseType);
			return result;
		}

		public static bool IsInNamespace(this Type type, string nspace)
		{
			// The added dot keeps "Foo.Bar" from matching "Foo.BarBaz"; a type without a namespace
			// gives false.
			return type.Namespace != null && (type.Namespace == nspace || type.Namespace.StartsWith(nspace + "."));
		}

		public static string GetFullName(this Type type)
		{
			if (!type.IsGenericType)
				return type.FullName ?? type.Name;

			var name = type.GetGenericTypeDefinition().FullName;
			// Drops the `n arity suffix and recurses into the arguments: Dictionary<string, int>
			// becomes System.Collections.Generic.Dictionary<System.String, System.Int32>.
			return name.Substring(0, name.IndexOf('`')) + "<" + string.Join(", ", type.GetGenericArguments().Select(x => x.GetFullName()).ToArray()) + ">";
		}

		public static ConstructorInfo GetGreediestConstructor(this Type type)
		{
			// The most parameters wins, ties keep GetConstructors order, and a type with no public
			// constructor gives null.
			return type.GetConstructors().OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
		}
	}
}
