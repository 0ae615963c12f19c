using System;
using System.Linq;
using Infrastructure.AppController;
using Infrastructure.EventAggregator;
using Infrastructure.IoC;
using Infrastructure.IoC.Impl;
using Tests.Infrastructure.Hidden;
using Xunit;

namespace Tests.Infrastructure
{
    /// <summary>
    /// Under the default conventions IGreeter resolves to Greeter by name, with no registration.
    /// </summary>
    public interface IGreeter { string Greet(); }
    public class Greeter : IGreeter { public string Greet() { return "hi"; } }
    public interface ISkipped { }
    public class Skipped : ISkipped { }
    public interface IStep { }
    public class StepOne : IStep { }
    public class StepTwo : IStep { }
    public interface IClock { }
    public class Clock : IClock { }
    /// <summary>
    /// With both constructors present the container picks the one taking IGreeter and IClock, so
    /// both fields get filled.
    /// </summary>
    public class Needs
    {
        public IGreeter Greeter; public IClock Clock;
        public Needs() { }
        public Needs(IGreeter greeter, IClock clock) { Greeter = greeter; Clock = clock; }
    }
    public class Broken { public Broken() { throw new InvalidOperationException("boom"); } }
    public class PingRequest : IRequest { public bool Handled; }
    public class PingHandler : IRequestHandler<PingRequest> { public void HandleRequest(PingRequest request) { request.Handled = true; } }
    public class UnknownRequest : IRequest { }
    /// <summary>
    /// An abstract base class, to show that closing generic types works for classes as well as
    /// interfaces.
    /// </summary>
    public abstract class Handles<T> { }
    public class PongHandler : Handles<PingRequest> { }
    public class Tick : IApplicationEvent { }
    /// <summary>
    /// Disposed is what the publisher watches: after Dispose the listener receives no more events.
    /// </summary>
    public class Listener : IEventHandler<Tick>, IEventHandler<string>, IDisposableHandler
    {
        public int Ticks, Texts;
        public event Action Disposed;
        public void ProcessEvent(Tick data) { Ticks++; }
        public void ProcessEvent(string data) { Texts++; }
        public void Dispose() { Disposed(); }
    }

    public class TestRegistry : Registry
    {
        public TestRegistry()
        {
            For<IClock>().Use<Clock>();
            // A single publisher, so a handler the interceptor registers receives what the
            // controller raises.
            ForSingletonOf<IEventPublisher>().Use<EventPublisher>();
            For<IApplicationController>().Use<ApplicationController>();
            For<IDependencyResolver>().Use<DependencyResolver>();
            // Registers each handler the container builds with the publisher;
            // InterceptorRegistersBuiltHandlers relies on this.
            RegisterInterceptor(new EventAggregatorInterceptor());
            Scan(x =>
            {
                x.TheCallingAssembly();
                x.WithDefaultConventions();
                x.ExcludeType<Skipped>();
                // Drops all of Tests.Infrastructure.Hidden, so ISecret stays unresolved.
                x.ExcludeNamespaceContaining<Hidden.Secret>();
                x.AddAllTypesOf<IStep>();
                x.ConnectImplementationsToTypesClosing(typeof(IRequestHandler<>));
                x.ConnectImplementationsToTypesClosing(typeof(Handles<>));
            });
        }
    }

    public class ContainerTests
    {
        private static Container Create()
        {
            var container = new Container();
            container.AddRegistry<TestRegistry>();
            return container;
        }

        [Fact]
        public void RegistryAndScanResolveTypes()
        {
            var container = Create();

            Assert.IsType<Clock>(container.GetInstance<IClock>());
            Assert.NotSame(container.GetInstance<IClock>(), container.GetInstance<IClock>());
            Assert.Same(container.GetInstance<IEventPublisher>(), container.GetInstance<IEventPublisher>());
            Assert.Equal("hi", container.GetInstance<IGreeter>().Greet());
            // Sorted by name, since the scan order is not part of the check.
            Assert.Equal(new[] { typeof(StepOne), typeof(StepTwo) }, container.GetInstance<IStep[]>().Select(x => x.GetType()).OrderBy(x => x.Name));
            Assert.IsType<PingHandler>(container.GetInstance<IRequestHandler<PingRequest>>());
            Assert.IsType<PongHandler>(container.GetInstance<Handles<PingRequest>>());
            Assert.Same(container, container.GetInstance<IContainer>());
            Assert.Null(container.TryGetInstance<ISkipped>());
            Assert.Null(container.TryGetInstance<ISecret>());
            // WhatDoWeHave lists each plugin type with its concrete type, as "plugin : concrete".
            Assert.Contains("Tests.Infrastructure.Handles<Tests.Infrastructure.PingRequest> : Tests.Infrastructure.PongHandler", container.WhatDoWeHave());
            container.AssertConfigurationIsValid();
        }

        [Fact]
        public void UnregisteredTypes()
        {
            var container = Create();

            // Needs is never registered, yet a concrete type is still built, with its interfaces
            // filled from the registry and scan.
            var needs = container.GetInstance<Needs>();
            Assert.IsType<Greeter>(needs.Greeter);
            Assert.IsType<Clock>(needs.Clock);
            // An excluded interface throws on GetInstance, naming the type asked for.
            Assert.Equal(typeof(ISkipped), Assert.Throws<PluginNotFoundException>(() => container.GetInstance<ISkipped>()).InstanceType);
            var error = Assert.Throws<TypeConstructionException>(() => container.GetInstance<Broken>());
            Assert.Equal(typeof(Broken), error.InstanceType);
            Assert.Contains("boom", error.InnerException.ToString());
        }

        [Fact]
        public void InjectReplacesRegistrationAndResolverHandsOn()
        {
            var container = Create();
            var resolver = container.GetInstance<IDependencyResolver>();
            var clock = new Clock();

            resolver.Inject<IClock>(clock);

            Assert.Same(clock, resolver.Resolve<IClock>());
            Assert.Same(clock, resolver.Resolve(typeof(IClock)));
            // TryResolve returns null for the unregistered Needs, while GetInstance would build
            // it.
            Assert.Null(resolver.TryResolve<Needs>());
            Assert.Contains("Tests.Infrastructure.Clock instance", container.WhatDoWeHave());
        }

        [Fact]
        public void FailingRegistrationFailsValidation()
        {
            var container = Create();
            // Validation builds each registration, so Broken's constructor runs and throws.
            container.AddRegistry<BrokenRegistry>();

            Assert.Throws<TypeConstructionException>(() => container.AssertConfigurationIsValid());
        }

        public class BrokenRegistry : Registry
        {
            public BrokenRegistry() { For<Broken>().Use<Broken>(); }
        }
    }

    public class EventTests
    {
        [Fact]
        public void PublisherDeliversToExactTypeOnce()
        {
            var publisher = new EventPublisher();
            var listener = new Listener();
            publisher.Register(listener);
            // Registering twice still delivers once.
            publisher.Register(listener);

            publisher.Publish(new Tick());
            publisher.Publish("text");
            // Delivery follows the type argument, not the runtime type. Published as object, the
            // Tick reaches no handler.
            publisher.Publish<object>(new Tick());
            Assert.Equal(1, listener.Ticks);
            Assert.Equal(1, listener.Texts);

            publisher.Unregister(listener);
            publisher.Publish(new Tick());
            Assert.Equal(1, listener.Ticks);

            publisher.Register(listener);
            // Dispose raises Disposed, after which the publisher stops delivering to the listener.
            listener.Dispose();
            publisher.Publish(new Tick());
            Assert.Equal(1, listener.Ticks);
        }

        [Fact]
        public void InterceptorRegistersBuiltHandlers()
        {
            var container = new Container();
            container.AddRegistry<TestRegistry>();

            // The interceptor registers the listener as it is built, with no explicit Register
            // call.
            var listener = container.GetInstance<Listener>();
            container.GetInstance<IApplicationController>().RaiseEvent<Tick>();

            Assert.Equal(1, listener.Ticks);
        }
    }

    public class ApplicationControllerTests
    {
        [Fact]
        public void RoutesRequestsAndEvents()
        {
            var container = new Container();
            container.AddRegistry<TestRegistry>();
            var controller = container.GetInstance<IApplicationController>();
            var request = new PingRequest();
            var listener = new Listener();

            controller.ProcessRequest(request);
            controller.RegisterEventHandler(listener);
            controller.RaiseEvent(new Tick());

            Assert.True(request.Handled);
            Assert.Equal(1, listener.Ticks);
            // A request with no handler throws, naming the request type.
            var error = Assert.Throws<ApplicationException>(() => controller.ProcessRequest<UnknownRequest>());
            Assert.Contains(typeof(UnknownRequest).FullName, error.Message);
        }
    }
}

namespace Tests.Infrastructure.Hidden
{
    public interface ISecret { }
    public class Secret : ISecret { }
}
