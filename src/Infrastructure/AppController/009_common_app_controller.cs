/*
 * Application controller contracts: a request goes to one IRequestHandler<T> matched by its type,
 * and events are broadcast. IRequest and IApplicationEvent are empty marker interfaces used to
 * constrain T.
 */
namespace Infrastructure.AppController
{
    public interface IRequest
    {
    }

    public interface IApplicationEvent
    {
    }

    public interface IRequestHandler<T> where T : Infrastructure.AppController.IRequest
    {
        void HandleRequest(T request);
    }

    public interface IApplicationController
    {
        void ProcessRequest<T>( T requestData ) where T : IRequest;
        void ProcessRequest<T>() where T : IRequest, new();

        void RaiseEvent<T>(T eventData) where T : IApplicationEvent;
        void RaiseEvent<T>() where T : IApplicationEvent, new();

        void RegisterEventHandler(object handler);
    }
}
