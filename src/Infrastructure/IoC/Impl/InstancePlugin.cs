/*
 * Holds one existing object and returns that same object on every Build, ignoring the container;
 * ToString names its runtime type.
 */
namespace Infrastructure.IoC.Impl
{
	public class InstancePlugin : IPlugin
	{
		public object Instance { get; private set; }

		public InstancePlugin(object instance)
		{
			Instance = instance;
		}

		public object Build(IContainer registry)
		{
			return Instance;
		}

		public override string ToString()
		{
            return Instance.GetType().GetFullName() + " instance";
		}
	}
}
