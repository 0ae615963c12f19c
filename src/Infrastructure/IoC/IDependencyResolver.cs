using System;

namespace Infrastructure.IoC
{
    public interface IDependencyResolver
    {
        object Resolve(Type type);
        T Resolve<T>();
        /// <summary>
        /// Callers such as ApplicationController test the result for null instead of catching an
        /// exception.
        /// </summary>
        T TryResolve<T>();
        void Inject<T>(T instance);
    }
}
