using System;

namespace Infrastructure.EventAggregator
{
    /// <summary>
    /// Lets EventPublisher drop a handler automatically once the handler raises Disposed.
    /// </summary>
    public interface IDisposableHandler
    {
        event Action Disposed;
    }
}
