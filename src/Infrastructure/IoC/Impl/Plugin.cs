/*
 * Plugin builds a fresh instance on every request by asking the container to construct its type;
 * PluginNotFoundException carries the requested type that had neither a plugin nor a concrete
 * fallback.
 */
using System;

namespace Infrastructure.IoC.Impl
{
	public class Plugin : IPlugin
	{
		public Type Type { get; private set; }

		public Plugin(Type type)
		{
			Type = type;
		}

		public object Build(IContainer registry)
		{
			return registry.CreateInstance(Type);
		}

		public override string ToString()
		{
			return Type.GetFullName();
		}
	}

	[Serializable]
	public class PluginNotFoundException : Exception {
		public Type InstanceType { get; private set; }

		public PluginNotFoundException(Type instanceType)
			: base(instanceType.FullName) {
			InstanceType = instanceType;
		}
	}
}
