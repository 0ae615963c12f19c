using System;
using System.Threading;
using Infrastructure.Presentation;
using UpdateKL.Infrastructure.Environment;

namespace UpdateKL.Infrastructure
{
    /// <summary>
    /// Runs the delegate on a pool thread, then the Action it returns, or onException after logging
    /// the failure, on the thread that called Execute.
    /// </summary>
    public class CommandExecutor : ICommandExecutor
    {
        public bool IsInProgress { get; private set; }

        public void Execute(Func<Action> action, Action<Exception> onException)
        {
            var context = SynchronizationContext.Current ?? new SynchronizationContext();
            IsInProgress = true;
            ThreadPool.QueueUserWorkItem(state =>
            {
                Action callback;
                try
                {
                    callback = action();
                }
                catch (Exception exc)
                {
                    ErrorLogger.WriteError(exc);
                    callback = () => onException(exc);
                }
                context.Post(x =>
                {
                    try
                    {
                        callback();
                    }
                    finally
                    {
                        IsInProgress = false;
                    }
                }, null);
            });
        }
    }
}
