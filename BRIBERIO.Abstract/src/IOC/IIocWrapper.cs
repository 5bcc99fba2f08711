using System;

namespace BRIBERIO.Abstract.IOC
{
    /// <summary>
    /// Each Register call returns the wrapper so registrations can be chained.
    /// </summary>
    public interface IIocWrapper
    {
        /// <summary>
        /// parametersNames names the constructor parameters to use.
        /// </summary>
        IIocWrapper RegisterType<TFromType, TOType>(params string[] parametersNames) where TOType : TFromType;
        IIocWrapper RegisterType<FromType, ToType>() where ToType : FromType;
        IIocWrapper RegisterInstance<TOType>(TOType instance);
        T Resolve<T>();
        object Resolve(Type t);
        /// <summary>
        /// args are extra constructor arguments supplied at resolve time.
        /// </summary>
        object Resolve(Type t, params object[] args);
        T Resolve<T>(params object[] args);
    }
}
