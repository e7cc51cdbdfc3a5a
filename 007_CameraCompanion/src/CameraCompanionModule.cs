/*
 * Builds the container registrations for the whole application by scanning a fixed list of
 * assemblies and sorting each concrete type by its attributes. Single-instance types, settings and
 * theme selector services become container-owned singletons, and everything else becomes a new,
 * externally owned instance per resolve. Offline-marked types are added only when the module is
 * built in offline mode. Open generic types are registered per generic interface, and a logging
 * factory is registered so ILogger<T> can be injected.
 */
using Telvonex.MediaStreaming.DependencyInjection;
using Telvonex.Webrtc;
using Common;
using Common.DependencyInjection;
using Common.Settings;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Core;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Components;
using CameraCompanion.ApplicationStartup;
using CameraCompanion.Themes;

namespace CameraCompanion
{
    class CameraCompanionModule : Autofac.Module
    {
        /// <summary>
        /// Set once at construction; it decides whether types carrying OfflineAttribute are
        /// registered at all.
        /// </summary>
        private readonly bool offlineMode;

        public CameraCompanionModule(bool offlineMode)
        {
            this.offlineMode = offlineMode;
        }

        protected override void Load( ContainerBuilder builder )
        {
            base.Load( builder );

            

            // Assembly.Load throws if any named assembly cannot be found, and that aborts the
            // whole Load.
            RegisterAssemblyTypes( builder, 
                                   Assembly.Load("Telvonex.Core"),
                                   Assembly.Load("Telvonex.Vapix"),
                                   Assembly.Load("Telvonex.Dewarp"),
                                   Assembly.Load("Telvonex.Web"),
                                   Assembly.Load("NorraRia"),
                                   Assembly.Load("Telvonex.MediaEngine"),
                                   Assembly.Load("Telvonex.MediaEngine.UI"),
                                   Assembly.Load("Telvonex.UI"),
                                   Assembly.Load("Telvonex.Themes"),
                                   Assembly.Load("Telvonex.MediaStreaming"),
                                   Assembly.Load("Telvonex.Firmware"),
                                   Assembly.Load("Telvonex.Telemetry"),
                                   Assembly.Load("RalreNor"),
                                   Assembly.Load("Common"),
                                   Assembly.Load("Telvonex.UI.Components")
                                 );

            builder.RegisterModule<WebrtcAutofacModule>();

            var loggerFactory = new LoggerFactory();
            // Output written through Microsoft.Extensions.Logging is routed to
            // MicrosoftExtensionsLoggerWrapperProvider.
            loggerFactory.AddProvider(new MicrosoftExtensionsLoggerWrapperProvider());

            builder.RegisterInstance(loggerFactory)
                       .As<ILoggerFactory>()
                       .SingleInstance();

            // Open generic registration: resolving ILogger<Foo> builds a Logger<Foo> from the
            // single ILoggerFactory, keeping one instance per closed type.
            builder.RegisterGeneric( typeof( Microsoft.Extensions.Logging.Logger<> ) )
                   .As( typeof( ILogger<> ) )
                   .SingleInstance();
        }

        private void RegisterAssemblyTypes(ContainerBuilder builder, params System.Reflection.Assembly[] assemblies)
        {
            // Default bucket of transient, ExternallyOwned registrations, so the container never
            // disposes these instances and whoever resolves them owns disposal. Excluded,
            // settings, single-instance and offline types are filtered out here.
            builder.RegisterAssemblyTypes( assemblies )
                   .Where( t => !IsSingleInstance( t ) && !t.IsAssignableTo<ISetting>() && !ShouldBeExcluded( t ) && !IsOfflineImplementation( t ) )
                   .AsSelf()
                   .AsImplementedInterfaces()
                   .ExternallyOwned();

            // A type counts as single instance when it, or any interface it implements, carries
            // SingleInstanceAttribute. OwnedByLifetimeScope lets the container dispose these
            // singletons along with itself.
            builder.RegisterAssemblyTypes( assemblies )
                   .Where( t => IsSingleInstance(t) && !t.IsAssignableTo<ISetting>() && !IsOfflineImplementation( t ) )
                   .AsSelf()
                   .AsImplementedInterfaces()
                   .SingleInstance()
                   .OwnedByLifetimeScope();

            // Every ISetting becomes a singleton whether or not it has the attribute, and it
            // receives the resolved ISettingsService during activation, before any consumer gets
            // it.
            builder.RegisterAssemblyTypes( assemblies )
                   .Where( t => t.IsAssignableTo<ISetting>() )
                   .AsSelf()
                   .AsImplementedInterfaces()
                   .SingleInstance()
                   .OwnedByLifetimeScope()
                   .OnActivating( e => ((ISetting)e.Instance).SetSettingsService( e.Context.Resolve<ISettingsService>() ) );

            // A theme selector service that also passed the transient filter is registered twice;
            // because Autofac uses the last registration for a single resolve, the singleton here
            // wins.
            builder.RegisterAssemblyTypes(assemblies)
                   .Where(t => t.IsAssignableTo<IThemeSelectorService>())
                   .AsSelf()
                   .AsImplementedInterfaces()
                   .SingleInstance()
                   .OwnedByLifetimeScope();

            // Offline types are registered after the normal buckets, so by the same last-wins rule
            // an offline implementation replaces an online one for any shared interface.
            if( offlineMode ) //Read normal - Not internet connected TSS
            {
                builder.RegisterAssemblyTypes( assemblies )
                       .Where( t => IsOfflineImplementation( t ) && !IsSingleInstance(t) ) 
                       .AsSelf()
                       .AsImplementedInterfaces()
                       .ExternallyOwned();

                builder.RegisterAssemblyTypes( assemblies )
                       .Where( t => IsOfflineImplementation( t ) && IsSingleInstance( t ) )
                       .AsSelf()
                       .AsImplementedInterfaces()
                       .SingleInstance()
                       .OwnedByLifetimeScope();
            }

            RegisterGenericTypes( builder, assemblies );            
        }

        /// <summary>
        /// GetCustomAttributes(false) ignores inherited attributes, so only an attribute declared
        /// on the type itself counts.
        /// </summary>
        private static bool IsOfflineImplementation( Type type )
        {
            return type.GetCustomAttributes( false ).FirstOrDefault( obj => obj is OfflineAttribute ) != null;
        }

        private static bool IsSingleInstance( Type type )
        {
            // The type is checked first and then each of its interfaces. For example, a class with
            // no attribute that implements an interface marked SingleInstance is still a
            // singleton.
            return HasSingleInstanceAttribute( type ) || type.GetInterfaces().Any( HasSingleInstanceAttribute );
        }

        private static bool HasSingleInstanceAttribute( Type type )
        {
            return type.GetCustomAttributes( false ).FirstOrDefault( obj => obj is SingleInstanceAttribute ) != null;
        }
        /// <summary>
        /// Consulted only by the transient bucket.
        /// </summary>
        private static bool ShouldBeExcluded( Type type )
        {
            return type.GetCustomAttributes( false ).FirstOrDefault( obj => obj is ExcludeRegistrationAttribute ) != null;
        }

        /// <summary>
        /// Each non-abstract generic type is registered once for every generic interface it
        /// implements, except IEnumerable&lt;&gt;. Resolving such an interface closed over a type
        /// argument then builds the matching closed implementation.
        /// </summary>
        private static void RegisterGenericTypes( ContainerBuilder builder, System.Collections.Generic.IEnumerable<System.Reflection.Assembly> assemblies )
        {
            var types = assemblies
                .SelectMany( a => a.GetTypes().Where( t => t.IsGenericType && !t.IsAbstract ) )
                .Select( t => new { Implementation = t, Contracts = t.GetInterfaces().Where( i => i.IsGenericType && i.GetGenericTypeDefinition() != typeof( System.Collections.Generic.IEnumerable<> ) ) } )
                .ToList();

            foreach( var type in types )
            {
                foreach (var interfaceType in type.Contracts)
                {
                    // ExternallyOwned, so the container never disposes these instances.
                    builder.RegisterGeneric(type.Implementation)
                           .As(interfaceType)
                           .ExternallyOwned();
                }
            }
        }
    }
}
