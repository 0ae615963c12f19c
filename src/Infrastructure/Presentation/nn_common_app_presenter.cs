/*
 * IPresenter extends IDisposableHandler, so a presenter registered with EventPublisher is
 * unregistered when it raises Disposed.
 */
using Infrastructure.EventAggregator;

namespace Infrastructure.Presentation
{
	public interface IPresenter : IDisposableHandler, System.IDisposable
    {
        IView View { get; }

        void Close();
    }

    public interface IView
    {
        void ShowView();

        void ShowModalView();

        void CloseView();
        event System.EventHandler Closed;
    }

    public interface IViewClosingEventData
    {
        bool Cancel { get; set; }
    }
}
