/*
 * Contracts for the container and its plugins, plus fluent helpers that add a registration to a
 * Registry. Use<U> maps type T to a Plugin for U, and the singleton variant maps T to a
 * SingletonPlugin.
 */
using System;

namespace Infrastructure.IoC.Impl
{
    public interface ITypeInterceptor
    {
        bool MatchesType(Type type);
        object Process(object target, IContainer context);
    }

    public interface IPlugin
    {
        object Build(IContainer registry);
    }

    public interface IContainer
    {
        T GetInstance<T>();
        object GetInstance(Type type);
        void Inject<T>(T instance);
        T TryGetInstance<T>();
        void AddRegistry<T>() where T : Registry, new();
        object CreateInstance(Type type);
    }

    public class UseExpression<T>
    {
        private readonly Registry registry;

        public UseExpression(Registry registry)
        {
            this.registry = registry;
        }

        /// <summary>
        /// The U : T constraint makes the compiler reject an implementation not assignable to T.
        /// </summary>
        public void Use<U>()
            where U : T
        {
            registry.Add(typeof(T), new Plugin(typeof(U)));
        }
    }

    public class UseSingletonExpression<T>
    {
        private readonly Registry registry;

        public UseSingletonExpression(Registry registry)
        {
            this.registry = registry;
        }

        public void Use<U>()
            where U : T
        {
            registry.Add(typeof(T), new SingletonPlugin(typeof(U)));
        }
    }
}
