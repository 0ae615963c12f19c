/*
 * Registers each built instance whose type implements IEventHandler<> with the container's
 * IEventPublisher, then returns the same instance so construction continues unchanged.
 */
using System;
using Infrastructure.EventAggregator;
using Infrastructure.IoC.Impl;

namespace Infrastructure.IoC
{
	public class EventAggregatorInterceptor : ITypeInterceptor
	{
		public object Process(object target, IContainer context) 
		{
			context.GetInstance<IEventPublisher>().Register(target);
			return target;
		}

        public bool MatchesType(Type type) {
            return type.ImplementsInterfaceTemplate(typeof(IEventHandler<>));
        }
	}
}
