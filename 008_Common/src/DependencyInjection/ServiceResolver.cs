using System;
using System.Collections.Generic;
using Autofac;
using Autofac.Core;

namespace Common.DependencyInjection
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class OfflineAttribute : Attribute
    {
    }

    /// <summary>
    /// Static access to the Autofac container; SetContainer must run before any Resolve call.
    /// </summary>
    public static class ServiceResolver
    {
        /// <summary>
        /// Null until SetContainer is called, so Resolve before that throws.
        /// </summary>
        private static IContainer container;

        /// <summary>
        ///     Resolve a service.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <returns>Instance of the service type.</returns>
        public static T Resolve<T>() where T : class => container.Resolve<T>();

        /// <summary>
        ///     Resolve a service.
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        /// <returns>Instance of the service type.</returns>
        public static object Resolve(Type serviceType) => container.Resolve(serviceType);

        /// <summary>
        ///     Resolve a service.
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        /// <param name="parameters">Parameters used for creating the object.</param>
        /// <returns>Instance of the service type.</returns>
        public static object Resolve(Type serviceType, IEnumerable<Parameter> parameters)
        {
            // Parameters are passed to the container to supply constructor arguments not
            // registered.
            return container.Resolve(serviceType, parameters);
        }

        /// <summary>
        ///     Sets the container used to resolve services.
        /// </summary>
        /// <param name="containerToSet">Autofac container.</param>
        public static void SetContainer(IContainer containerToSet)
        {
            // Replaces any earlier container; later resolves use the new one.
            container = containerToSet;
        }
    }
}
