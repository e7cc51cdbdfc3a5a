using System;
using Autofac;
using Telvonex.Core.Contracts;
using Telvonex.DependencyInjection;

namespace CameraCompanion
{
    /// <summary>
    /// Adapts the built Autofac container to the IResolver contract so code that resolves through
    /// the Telvonex default resolver gets the same registrations and singletons as the rest of the app.
    /// </summary>
    internal class CompanionResolver : IResolver
    {
        private readonly IContainer container;

        public CompanionResolver( IContainer container )
        {
            Parameter.RequiresNotNull( container );
            this.container = container;
        }

        public T Resolve<T>()
        {
            // Resolution failures surface as Autofac exceptions; there is no fallback or null
            // return for unregistered types.
            return container.Resolve<T>();
        }

        public object Resolve( Type type )
        {
            return container.Resolve( type );
        }

        public ITypeResolver WithParameters<TArg1>( TArg1 arg1 )
        {
            throw new NotImplementedException();
        }

        public ITypeResolver WithParameters<TArg1, TArg2>( TArg1 arg1, TArg2 arg2 )
        {
            throw new NotImplementedException();
        }

        public ITypeResolver WithParameters<TArg1, TArg2, TArg3>( TArg1 arg1, TArg2 arg2, TArg3 arg3 )
        {
            throw new NotImplementedException();
        }

        public ITypeResolver WithParameters<TArg1, TArg2, TArg3, TArg4>( TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4 )
        {
            throw new NotImplementedException();
        }
    }
}
