/*
 * Sends each request to a handler resolved from the dependency resolver, and passes events and
 * handler registrations on to the event publisher. The parameterless overloads build a fresh T
 * with its default constructor and delegate to the typed ones.
 */
using Infrastructure.EventAggregator;
using Infrastructure.IoC;

namespace Infrastructure.AppController
{
    public class ApplicationController : IApplicationController
    {
        private readonly IDependencyResolver _container;
        private readonly IEventPublisher _eventPublisher;

        public ApplicationController(IDependencyResolver container, IEventPublisher eventPublisher)
        {
            _container = container;
            _eventPublisher = eventPublisher;
        }

        public void ProcessRequest<T>(T requestData)
            where T : IRequest
        {
            // Lookup uses the compile-time T, not the runtime type of requestData, so a derived
            // request passed as its base type reaches the base type's handler.
            var requestHandler = _container.TryResolve<IRequestHandler<T>>();
            // A null from TryResolve means no handler is registered, and the caller gets an
            // ApplicationException naming the full type.
            if (requestHandler != null)
                requestHandler.HandleRequest(requestData);
            else
                throw new System.ApplicationException("Request for type [" + typeof(T).FullName + "] not found");
        }

        public void ProcessRequest<T>() where T : IRequest, new()
        {
            ProcessRequest<T>(new T());
        }

        public void RaiseEvent<T>(T eventData) where T : IApplicationEvent
        {
            _eventPublisher.Publish(eventData);
        }

        public void RaiseEvent<T>() where T : IApplicationEvent, new()
        {
            RaiseEvent<T>(new T());
        }

        public void RegisterEventHandler(object handler)
        {
            _eventPublisher.Register(handler);
        }
    }
}
