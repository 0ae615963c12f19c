/*
 * Constructs its type through the container on the first Build and returns that cached object
 * afterwards; instance stays null until then.
 */
using System;

namespace Infrastructure.IoC.Impl
{
	public class SingletonPlugin : IPlugin
	{
		public Type Type { get; private set; }
		private object instance;

		public SingletonPlugin(Type type)
		{
			Type = type;
		}

		public object Build(IContainer registry)
		{
			if (instance != null)
				return instance;

			return instance = registry.CreateInstance(Type);
		}

		public override string ToString()
		{
			return Type.GetFullName() + " singleton";
		}
	}
}
