/*
 * Container contract. Registrations return the wrapper so calls can chain, and Resolve overloads
 * build an instance by generic or runtime type, optionally with extra arguments.
 */
using System;

namespace BRIBERIO.Abstract.IOC
{
    public interface IIocWrapper
    {
        IIocWrapper RegisterType<TFromType, TToType>(params string[] parametersNames) where TToType : TFromType;
        IIocWrapper RegisterType<FromType, ToType>() where ToType : FromType;
        IIocWrapper RegisterInstance<TToType>(TToType instance);
        T Resolve<T>();
        object Resolve(Type t);
        object Resolve(Type t, params object[] args);
        T Resolve<T>(params object[] args);
    }
}
