// Stands in for MvvmCross (not served here): the IoC container the app registers into, with constructor injection and lazy singletons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MvvmCross.Exceptions;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        private static IMvxIoCProvider _IoCProvider;

        /// <summary>The process-wide container; created on first use, replaceable (e.g. a fresh one per test).</summary>
        public static IMvxIoCProvider IoCProvider
        {
            get
            {
                // In MvvmCross this provider is null until the setup creates it, and it has no
                // public setter.
                if (_IoCProvider == null)
                {
                    Interlocked.CompareExchange(ref _IoCProvider, new MvxIoCContainer(), null);
                }
                return _IoCProvider;
            }
            set => _IoCProvider = value;
        }
    }
}

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}

namespace MvvmCross.IoC
{
    /// <summary>
    /// This has fewer members than MvvmCross's IMvxIoCProvider: there is no TryResolve,
    /// RegisterType, Create or GetSingleton.
    /// </summary>
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void RegisterSingleton(Type interfaceType, Func<object> theConstructor);
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _Resolvers = new Dictionary<Type, Func<object>>();

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_Resolvers)
            {
                return _Resolvers.ContainsKey(type);
            }
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_Resolvers)
            {
                _Resolvers.TryGetValue(type, out resolver);
            }
            if (resolver == null)
            {
                throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}: nothing is registered for it");
            }
            return resolver();
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            Register(typeof(TInterface), () => theObject);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            RegisterSingleton(typeof(TInterface), () => theConstructor());
        }

        /// <summary>The constructor runs once, on the first resolve; a failed run is retried on the next one.</summary>
        public void RegisterSingleton(Type interfaceType, Func<object> theConstructor)
        {
            var singleton = new LazySingleton(theConstructor);
            Register(interfaceType, singleton.Get);
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>Uses the public constructor with the most parameters that can all be resolved (or have defaults).</summary>
        public object IoCConstruct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                {
                    var arguments = parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
                    try
                    {
                        return constructor.Invoke(arguments);
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw new MvxIoCResolveException($"Failed to construct {type.FullName}: {ex.InnerException?.Message}", ex.InnerException);
                    }
                }
            }
            throw new MvxIoCResolveException($"Failed to construct {type.FullName}: no public constructor has parameters that can all be resolved");
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_Resolvers)
            {
                _Resolvers[type] = resolver;
            }
        }

        private sealed class LazySingleton
        {
            private readonly Func<object> _Constructor;
            private object _Value;
            private bool _Made;
            private bool _Making;

            public LazySingleton(Func<object> constructor)
            {
                _Constructor = constructor;
            }

            public object Get()
            {
                lock (this)
                {
                    if (!_Made)
                    {
                        if (_Making)
                        {
                            throw new MvxIoCResolveException("Circular dependency while constructing a singleton");
                        }
                        _Making = true;
                        try
                        {
                            _Value = _Constructor();
                            _Made = true;
                        }
                        finally
                        {
                            _Making = false;
                        }
                    }
                    return _Value;
                }
            }
        }
    }

    public static class MvxIoCContainerExtensions
    {
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class
            where TType : class, TInterface
        {
            ioc.RegisterSingleton<TInterface>(() => ioc.IoCConstruct<TType>());
        }
    }

    public static class MvxTypeExtensions
    {
        public class ServiceTypeAndImplementationTypePair
        {
            public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
            {
                ServiceTypes = serviceTypes;
                ImplementationType = implementationType;
            }

            public List<Type> ServiceTypes { get; }
            public Type ImplementationType { get; }
        }

        /// <summary>The concrete classes of the assembly that have a public constructor.</summary>
        internal static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructors().Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
        {
            return types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        /// <summary>One instance per class, built on first resolve, registered under each of its interfaces.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var ioc = Mvx.IoCProvider;
            foreach (var pair in pairs)
            {
                var implementationType = pair.ImplementationType;
                object instance = null;
                var gate = new object();
                Func<object> shared = () =>
                {
                    lock (gate)
                    {
                        return instance ?? (instance = ioc.IoCConstruct(implementationType));
                    }
                };
                foreach (var serviceType in pair.ServiceTypes)
                {
                    ioc.RegisterSingleton(serviceType, shared);
                }
            }
        }
    }

    /// <summary>Named only by the Android head's linker hints.</summary>
    public class MvxPropertyInjector
    {
    }
}
