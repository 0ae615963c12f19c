/*
 * Configuration methods collect scanning rules, and Scan turns them into a map from requested type
 * to IPlugin. Scan takes exported types passing IsConcrete and HasConstructors and applies every
 * filter in the order added. It then runs three passes: name convention, array collections and
 * generic closing. Every pass uses Dictionary.Add, so a key produced twice throws
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Infrastructure.IoC.Impl
{
    public class TypeScaner
    {
        private readonly IList<Assembly> assemblies = new List<Assembly>();
        private readonly IList<Func<List<Type>, List<Type>>> filters = new List<Func<List<Type>, List<Type>>>();
        private readonly IList<Type> close = new List<Type>();
        private readonly IList<Type> all = new List<Type>();

        /// <summary>
        /// GetCallingAssembly yields the assembly of the method that called this one; adding the
        /// same assembly twice duplicates its types and can make Scan add a key twice.
        /// </summary>
        public void TheCallingAssembly()
        {
            assemblies.Add(Assembly.GetCallingAssembly());
        }

        public void ExcludeType<T>()
        {
            filters.Add(types => types.Where(x => x != typeof(T)).ToList());
        }

        /// <summary>
        /// Empty: the IFoo-to-Foo pass in Scan runs whether or not this is called.
        /// </summary>
        public void WithDefaultConventions()
        {
        }

        public void ConnectImplementationsToTypesClosing(Type type)
        {
            close.Add(type);
        }

        public void AddAllTypesOf<T>()
        {
            all.Add(typeof(T));
        }

        public IDictionary<Type, IPlugin> Scan()
        {
            Dictionary<Type, IPlugin> returnValue = new Dictionary<Type, IPlugin>();
            List<Type> list = new List<Type>();

            foreach (var assembly in assemblies)
            {
                list.AddRange(assembly.GetExportedTypes().Where(x => x.IsConcrete() && x.HasConstructors()));
            }

            // Filters run before every pass, so an excluded type is left out of convention, array
            // and closing registrations alike.
            foreach (Func<List<Type>, List<Type>> func in filters)
            {
                list = func(list);
            }

            foreach (Type item in list)
            {
                var pluginType = item;

                // Convention pass: class Foo is registered only under interfaces named exactly
                // IFoo; Foo implementing IFoo and IBar gets the IFoo key alone.
                foreach (Type type in item.AllInterfaces().Where(x => x.Name == "I" + pluginType.Name))
                {
                    returnValue.Add(type, new Plugin(item));
                }
            }

            foreach (Type type in all)
            {
                var pluggedType = type;
                var types = list.Where(x => x.IsAssignableTo(pluggedType)).ToArray();

                // For AddAllTypesOf<IFoo>() this key is IFoo[], mapped to an ArrayPlugin holding
                // every scanned type assignable to IFoo, possibly none.
                Type arrayType = Array.CreateInstance(type, 0).GetType();

                returnValue.Add(arrayType, new ArrayPlugin(type, types));
            }

            foreach (Type type in close)
            {
                var pluggedType = type;

                // An interface template is matched with ImplementsInterfaceTemplate and a class
                // with Closes; each match is then keyed by every interface FindInterfacesThatClose
                // returns.
                foreach (Type item in list
                    .Where(x => (!pluggedType.IsInterface && x.Closes(pluggedType)) ||
                        (pluggedType.IsInterface && x.ImplementsInterfaceTemplate(pluggedType))))
                {
                    foreach (Type interfaceType in item.FindInterfacesThatClose(type))
                    {
                        returnValue.Add(interfaceType, new Plugin(item));
                    }
                }
            }

            return returnValue;
        }

        public void ExcludeNamespaceContaining<T>()
        {
            string nspace = typeof(T).Namespace;
            filters.Add(types => types.Where(x => !x.IsInNamespace(nspace)).ToList());
        }
    }
}
