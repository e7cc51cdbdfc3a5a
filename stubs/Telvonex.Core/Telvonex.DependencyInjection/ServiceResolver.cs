// Stand-in for the maker's Telvonex.Core library (not part of this commit): the process-wide
// resolver that code outside the container (behaviors, converters, markup) resolves through.
namespace Telvonex.DependencyInjection
{
    using System;
    using Telvonex.Core.Contracts;

    public static class ServiceResolver
    {
        private static IResolver defaultResolver;

        public static void SetDefaultResolver(IResolver resolver)
        {
            Parameter.RequiresNotNull(resolver, nameof(resolver));
            defaultResolver = resolver;
        }

        public static T Resolve<T>() => Resolver.Resolve<T>();

        public static object Resolve(Type type) => Resolver.Resolve(type);

        private static IResolver Resolver =>
            defaultResolver ?? throw new InvalidOperationException("No default resolver has been set.");
    }
}
