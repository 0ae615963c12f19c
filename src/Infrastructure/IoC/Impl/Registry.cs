/*
 * Collects plugin registrations, interceptors and deferred type scans, which a Container copies in
 * AddRegistry. For<T> and ForSingletonOf<T> return fluent expressions bound to this registry, Add
 * stores a plugin by type, and Scan only queues a configuration action. Build must run before
 * GetPlugins is read, because the queued scans run only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.IoC.Impl
{
	public class Registry
	{
        readonly IDictionary<Type, IPlugin> cache = new Dictionary<Type, IPlugin>();
        readonly IList<ITypeInterceptor> interceptors = new List<ITypeInterceptor>();
        readonly IList<Action<TypeScaner>> scans = new List<Action<TypeScaner>>();

		public UseSingletonExpression<T> ForSingletonOf<T>() 
		{
			return new UseSingletonExpression<T>(this);
		}

		public UseExpression<T> For<T>()
		{
			return new UseExpression<T>(this);
		}

        public void RegisterInterceptor(ITypeInterceptor interceptor) {
            interceptors.Add(interceptor);
        }

        public void Add(Type type, IPlugin plugin) {
            cache[type] = plugin;
        }

        public void Scan(Action<TypeScaner> action) {
            scans.Add(action);
        }

        /// <summary>
        /// Explicit registrations take precedence: a scanned type is added only when no plugin
        /// exists for it yet, so an earlier scan also beats a later one. Each scan gets a fresh
        /// TypeScaner.
        /// </summary>
        public void Build() {
            foreach (var scan in scans) {
                var scaner = new TypeScaner();
                scan.Invoke(scaner);
                foreach (var kvp in scaner.Scan()) {
                    if (!cache.ContainsKey(kvp.Key))
                        cache[kvp.Key] = kvp.Value;
                }
            }
        }

        public IDictionary<Type, IPlugin> GetPlugins() {
            return cache;
        }

        public ITypeInterceptor[] GetInterceptors() {
            return interceptors.ToArray();
        }
	}
}
