using System;
using System.Linq;
using BRIBERIO.Abstract.IOC;
using Unity;
using Unity.Injection;
using Unity.Resolution;

namespace BRIBERIO.Ioc
{
    /// <summary>
    /// The process-wide container. Resolve arguments are handed to the constructor by their type;
    /// concrete types that are not registered still resolve.
    /// </summary>
    public class IocCore : IIocWrapper
    {
        public static IocCore Instance { get; } = new IocCore();

        private readonly IUnityContainer _container = new UnityContainer();

        public void Register(AbstractIocActivator activator)
        {
            foreach (var action in activator.Actions)
                action(this);
        }

        public IIocWrapper RegisterType<TFromType, TToType>(params string[] parametersNames) where TToType : TFromType
        {
            // The names pick the constructor whose parameters carry them.
            var ctor = typeof(TToType).GetConstructors().FirstOrDefault(c => c.GetParameters().Select(p => p.Name).SequenceEqual(parametersNames));
            if (ctor == null)
                _container.RegisterType<TFromType, TToType>();
            else
                _container.RegisterType<TFromType, TToType>(new InjectionConstructor(ctor.GetParameters().Select(p => p.ParameterType).ToArray()));
            return this;
        }

        public IIocWrapper RegisterType<FromType, ToType>() where ToType : FromType
        {
            _container.RegisterType<FromType, ToType>();
            return this;
        }

        public IIocWrapper RegisterInstance<TToType>(TToType instance)
        {
            _container.RegisterInstance(instance);
            return this;
        }

        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        public object Resolve(Type t)
        {
            return _container.Resolve(t);
        }

        public object Resolve(Type t, params object[] args)
        {
            return _container.Resolve(t, args.SelectMany(a => typesOf(a).Select(type => (ResolverOverride)new ParameterOverride(type, a))).ToArray());
        }

        /// <summary>
        /// An argument fills a parameter of its own type, of a base type or of an interface it
        /// implements.
        /// </summary>
        private static Type[] typesOf(object arg)
        {
            var types = arg.GetType().GetInterfaces().ToList();
            for (var type = arg.GetType(); type != null && type != typeof(object); type = type.BaseType)
                types.Add(type);
            return types.ToArray();
        }

        public T Resolve<T>(params object[] args)
        {
            return (T)Resolve(typeof(T), args);
        }
    }
}
