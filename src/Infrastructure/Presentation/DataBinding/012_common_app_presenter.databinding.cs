/*
 * Binding contracts: Property takes a lambda selecting a property of the bound type and returns a
 * binder exposing that property's name and the bound instance.
 */
using System;
using System.Linq.Expressions;

namespace Infrastructure.Presentation.DataBinding
{    
    public interface IBinding<TypeToBindTo>
    {
        IBinder<TypeToBindTo> Property<T>(Expression<Func<TypeToBindTo, T>> property_to_bind_to);
    }
    
    public interface IBinder<TypeOfDomainObject>
    {
        string NameOfTheProperty { get; }
        TypeOfDomainObject InstanceToBindTo { get; }
    }

    public interface IControlBinding
    {
        void Bind();
    }
}
