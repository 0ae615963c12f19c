/*
 * Builds an array by resolving each listed type through the container in order and copying the
 * results into an array of the element type.
 */
using System;
using System.Linq;

namespace Infrastructure.IoC.Impl
{
	public class ArrayPlugin : IPlugin
	{
		private readonly Type elementType;
		private readonly Type[] types;

		public ArrayPlugin(Type elementType, Type[] types)
		{
			this.elementType = elementType;
			this.types = types;
		}

		public object Build(IContainer registry)
		{
			var elements = types.Select(x => registry.GetInstance(x)).ToArray();
			// Array.CreateInstance gives a typed array rather than object[], so the result can be
			// cast to elementType[].
			var array = Array.CreateInstance(elementType, elements.Length);
			elements.CopyTo(array, 0);
			return array;
		}

		public override string ToString()
		{
			return elementType.GetFullName() + " [" + types.Length + "]";
		}
	}
}
