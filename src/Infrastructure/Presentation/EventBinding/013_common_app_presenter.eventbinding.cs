/*
 * Contracts for hooking up a presenter's events, each taking the presenter to wire.
 */
namespace Infrastructure.Presentation.EventBinding
{
    public interface IEventBinder
    {
        void Bind( IPresenter presenter );
    }

    public interface IEventBindingFactory
    {
        void WireEvents( IPresenter presenter );    
    }
}
