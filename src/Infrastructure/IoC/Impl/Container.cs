/*
 * Resolves objects by type. A registered plugin builds the instance; otherwise a concrete type is
 * constructed through its greediest public constructor, with each parameter resolved recursively.
 * Matching interceptors may then wrap or replace the result. Plugins and interceptors come from
 * Registry subclasses via AddRegistry, and Inject overrides single entries. One lock guards the
 * shared dictionary and list, and because C# monitors are reentrant, nested resolution on the same
 * thread does not deadlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Infrastructure.IoC.Impl
{
	public class Container : IContainer
	{
		private readonly object syncObj = new object();
		private readonly Dictionary<Type, IPlugin> plugins = new Dictionary<Type, IPlugin>();
		private readonly List<ITypeInterceptor> interceptors = new List<ITypeInterceptor>();

		public T GetInstance<T>()
		{
			lock (syncObj)
				return (T)GetInstance(typeof(T));
		}

		public object GetInstance(Type type)
		{
			lock (syncObj)
			{
                var i = default(object);

                // A registered plugin takes priority over direct construction; a type that is
                // neither registered nor concrete throws PluginNotFoundException.
                if (ContainsPlugin(type))
                    i = plugins[type].Build(this);
                else if (type.IsConcrete())
                    i = CreateInstance(type);
                else
                    throw new PluginNotFoundException(type);

				var instanceType = i.GetType();

			    // Interceptors match on the built object's runtime type, not the requested type,
			    // and run in registration order, each receiving the previous one's output.
			    foreach (var interceptor in interceptors.Where(x => x.MatchesType(instanceType)))
                    i = interceptor.Process(i, this);

			    return i;
			}
		}

		public void Inject<T>(T instance)
		{
			lock (syncObj)
				plugins[typeof(T)] = new InstancePlugin(instance);
		}

		public T TryGetInstance<T>()
		{
			lock (syncObj)
				if (ContainsPlugin(typeof(T)))
					return GetInstance<T>();
				else
					return default(T);
		}

        private bool ContainsPlugin(Type type) {
            return plugins.ContainsKey(type);
        }

		public void AddRegistry<T>() where T : Registry, new()
		{
			lock (syncObj)
			{
                var registry = new T();
                registry.Build();
				foreach (var kvp in registry.GetPlugins())
					plugins[kvp.Key] = kvp.Value;
                interceptors.AddRange(registry.GetInterceptors());
                // Re-set after each registry is merged, so a registry cannot replace the
                // container's own IContainer entry.
                plugins[typeof(IContainer)] = new InstancePlugin(this);
			}
		}

		public object CreateInstance(Type type)
		{
			var cons = type.GetGreediestConstructor();

			if (cons == null)
				throw new TypeConstructionException(type, "No public constructors found [" + type.GetFullName() + "]");

			try
			{
                // Parameters are resolved through GetInstance, so they also get plugins and
                // interceptors; any failure, including a nested one, is wrapped in
                // TypeConstructionException.
                object[] parms = cons.GetParameters().Select(x => GetInstance(x.ParameterType)).ToArray();
                return Activator.CreateInstance(type, parms);
			}
			catch (Exception e)
			{
				throw new TypeConstructionException(type, "Construction failed for type [" + type.GetFullName() + "]", e);
			}
		}

		public string WhatDoWeHave()
		{
			var sb = new StringBuilder();
			lock (syncObj)
				foreach (var kvp in plugins) {
					sb.AppendFormat("{0} : {1}", kvp.Key.GetFullName(), kvp.Value);
					sb.AppendLine();
				}
			return sb.ToString();
		}

		public void AssertConfigurationIsValid() {
            lock (syncObj)
                foreach (var kvp in plugins.ToArray())
                    GetInstance(kvp.Key);
		}

        public IEnumerable<KeyValuePair<Type, IPlugin>> GetPlugins() {
            return plugins;
        }
	}

}
