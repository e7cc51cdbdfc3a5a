namespace Tests.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Autofac;
    using CameraCompanion.NorraRia.Private;
    using global::Common.DependencyInjection;
    using global::Common.Settings;
    using Telvonex.Core.DependencyInjection;

    /// <summary>
    /// The program's services as CameraCompanionModule registers them (each type as itself and its
    /// interfaces, a singleton where it or an interface has [SingleInstance], settings as singletons
    /// on a settings service), from the assemblies that load without WPF here; settings are kept in
    /// memory and the test registers what it replaces last.
    /// </summary>
    internal static class ProgramContainer
    {
        public static IContainer Build(Action<ContainerBuilder> replace = null, bool offline = false)
        {
            var all = new[] { "RalreNor", "Common", "NorraRia", "Telvonex.Core", "Telvonex.Vapix", "Telvonex.Firmware", "Telvonex.Web", "Telvonex.UI", "Telvonex.Telemetry", "Telvonex.MediaStreaming" }.Select(Assembly.Load)
                .SelectMany(LoadableTypes).Where(t => t.IsClass && !t.IsAbstract && Loads(t)).ToArray();
            var types = all.Where(t => !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t)
                    && t.GetConstructors().Length > 0 && !t.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
                .ToArray();
            var builder = new ContainerBuilder();

            // The [Offline] implementations come after the online ones, and only in the offline start.
            foreach (var set in new[] { types.Where(t => !Attributed<OfflineAttribute>(t)), types.Where(t => offline && Attributed<OfflineAttribute>(t)) })
            {
                builder.RegisterTypes(set.Where(t => !IsSingleInstance(t) && !typeof(ISetting).IsAssignableFrom(t) && !Attributed<ExcludeRegistrationAttribute>(t)).ToArray())
                    .AsSelf().AsImplementedInterfaces().ExternallyOwned();
                builder.RegisterTypes(set.Where(t => IsSingleInstance(t) || typeof(ISetting).IsAssignableFrom(t)).ToArray())
                    .AsSelf().AsImplementedInterfaces().SingleInstance()
                    .OnActivating(e => (e.Instance as ISetting)?.SetSettingsService(e.Context.Resolve<ISettingsService>()));
            }

            foreach (var generic in all.Where(t => t.IsGenericTypeDefinition))
            {
                foreach (var contract in generic.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() != typeof(IEnumerable<>)))
                {
                    builder.RegisterGeneric(generic).As(contract.GetGenericTypeDefinition()).ExternallyOwned();
                }
            }

            // As CameraCompanionModule: the WebRTC part's own module, and the logging it takes.
            builder.RegisterModule<Telvonex.Webrtc.WebrtcAutofacModule>();
            builder.RegisterInstance(new Microsoft.Extensions.Logging.LoggerFactory()).As<Microsoft.Extensions.Logging.ILoggerFactory>().SingleInstance();
            builder.RegisterGeneric(typeof(Microsoft.Extensions.Logging.Logger<>)).As(typeof(Microsoft.Extensions.Logging.ILogger<>)).SingleInstance();
            builder.RegisterType<MemorySettings>().As<ISettingsService>().SingleInstance();
            replace?.Invoke(builder);
            return builder.Build();
        }

        /// <summary>No cloud: the cloud's addresses lead to nothing (port 9 of this machine).</summary>
        public static IContainer WithoutCloud(this IContainer container)
        {
            container.Resolve<ISettingsService>().WriteSetting(container.Resolve<INorraRiaAddressesSetting>(), new NorraRiaAddresses
            {
                BaseAddressFormat = "http://127.0.0.1:9/{0}",
                VmsApiAddress = "http://127.0.0.1:9/vms/graphql",
                TokenizerServiceAddress = "http://127.0.0.1:9/",
            });
            return container;
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>A type that needs WPF (absent here) in its bases, interfaces, attributes or constructor is left out.</summary>
        private static bool Loads(Type type)
        {
            try
            {
                type.GetCustomAttributes(false);
                type.GetInterfaces().ToList().ForEach(i => i.GetCustomAttributes(false));
                for (var t = type; t != null; t = t.BaseType)
                {
                    t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).ToList().ForEach(c => c.GetParameters());
                }

                if (!type.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructors().Length > 0)
                {
                    // Building its constructor's invoker loads what the constructor touches.
                    var probe = new ContainerBuilder();
                    probe.RegisterType(type);
                    probe.Build();
                }

                return true;
            }
            catch (Exception e) when (e is System.IO.FileNotFoundException || e is TypeLoadException)
            {
                return false;
            }
        }

        private static bool Attributed<T>(Type type) => type.GetCustomAttributes(false).OfType<T>().Any();

        private static bool IsSingleInstance(Type type)
        {
            return type.GetCustomAttributes<SingleInstanceAttribute>(false).Any()
                || type.GetInterfaces().Any(i => i.GetCustomAttributes<SingleInstanceAttribute>(false).Any());
        }

        private sealed class MemorySettings : ISettingsService
        {
            private readonly Dictionary<Type, object> values = new Dictionary<Type, object>();

            public T ReadSetting<T>(IReadSetting<T> setting, T defaultValue)
                => this.values.TryGetValue(setting.GetType(), out var value) ? (T)value : defaultValue;

            public void WriteSetting<T>(IReadSetting<T> setting, T value) => this.values[setting.GetType()] = value;
        }
    }
}
