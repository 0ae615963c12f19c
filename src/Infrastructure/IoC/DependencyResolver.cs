/*
 * Adapts an IContainer to the IDependencyResolver interface by forwarding each call unchanged to
 * the wrapped container, so resolving, injecting and optional lookup all follow that container's
 * rules.
 */
using System;
using Infrastructure.IoC.Impl;

namespace Infrastructure.IoC {
    public class DependencyResolver : IDependencyResolver {
        private readonly IContainer container;

        public DependencyResolver(IContainer container) {
            this.container = container;
        }

        public object Resolve(Type type) {
            return container.GetInstance(type);
        }

        public T Resolve<T>() {
            return container.GetInstance<T>();
        }

        public void Inject<T>(T instance) {
            container.Inject(instance);
        }

        public T TryResolve<T>() {
            return container.TryGetInstance<T>();
        }
    }
}
