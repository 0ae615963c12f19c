/*
 * Keeps a list of listener objects and hands each published value to those implementing
 * IEventHandler<T> for the published T. Every read and write of the list goes through one lock. A
 * listener implementing IDisposableHandler is removed automatically when it raises Disposed.
 */
using System;
using System.Collections.Generic;

namespace Infrastructure.EventAggregator
{
    public interface IEventHandler<T>
    {
        void ProcessEvent(T data);
    }

    public interface IEventPublisher
    {
        void Register(object handler);
        void Unregister(object handler);
        void Publish<T>(T data);
    }

    public class EventPublisher : IEventPublisher
    {
        private IList<object> listeners = new List<object>();
        private object syncObj = new object();

        public void Register(object handler)
        {
            WithLock(() => 
            {
                // Registering the same object twice is ignored, so it receives each event once.
                if (listeners.Contains(handler)) 
                    return;
                listeners.Add(handler);
                if (handler is IDisposableHandler)
                {
                    ((IDisposableHandler)handler).Disposed += () =>
                    {
                        this.Unregister(handler);
                    };
                }
            });
        }
        
        public void Unregister(object handler)
        {
            WithLock(() =>
            {
                listeners.Remove(handler);
            });
        }


        public void Publish<T>(T data)
        {
            WithLock(() =>
            {
                // Handlers run while the lock is held, so Register, Unregister and Publish calls
                // from other threads wait until every listener has finished.
                foreach (var listener in listeners)
                {
                    this.Run<T>(listener, data);
                }
            });
        }

        private void WithLock(Action action)
        {
            lock(syncObj)
            {
                action();
            }
        }

        private void Run<T>(object listener, T data)
        {
            // IEventHandler<T> is not declared contravariant, so Publish<Derived> skips a listener
            // that implements only IEventHandler<Base>; listeners of unrelated types are skipped
            // silently.
            IEventHandler<T> handler = listener as IEventHandler<T>;
            if (handler == null) return;
            handler.ProcessEvent(data);
        }
    }
}
