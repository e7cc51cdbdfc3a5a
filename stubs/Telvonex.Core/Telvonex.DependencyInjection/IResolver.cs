// Stand-in for the maker's Telvonex.Core library (not part of this commit): the contract of the
// resolver that ServiceResolver hands out; the program implements it over its container.
namespace Telvonex.DependencyInjection
{
    using System;

    public interface IResolver
    {
        T Resolve<T>();

        object Resolve(Type type);

        ITypeResolver WithParameters<TArg1>(TArg1 arg1);

        ITypeResolver WithParameters<TArg1, TArg2>(TArg1 arg1, TArg2 arg2);

        ITypeResolver WithParameters<TArg1, TArg2, TArg3>(TArg1 arg1, TArg2 arg2, TArg3 arg3);

        ITypeResolver WithParameters<TArg1, TArg2, TArg3, TArg4>(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4);
    }
}
