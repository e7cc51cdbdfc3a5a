using System;
using System.Linq;
using Autofac;
using Common.Localization;
using Common.Settings;

namespace Tests.Common
{
    /// <summary>
    /// Builds Common's services from the given namespaces of its assembly by Autofac scanning, as
    /// the program joins them; the test registers doubles for what 007 implements (not yet in the
    /// build).
    /// </summary>
    internal static class CommonContainer
    {
        public static IContainer Build(Action<ContainerBuilder> registerDoubles, params string[] namespaces)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(typeof(ISettingsRepository).Assembly)
                .Where(t => namespaces.Contains(t.Namespace))
                .AsSelf()
                .AsImplementedInterfaces();
            registerDoubles(builder);
            return builder.Build();
        }
    }

    /// <summary>
    /// Test double of 007's install folder setting.
    /// </summary>
    internal sealed class InstallFolder : ProductSetting<string>, IEntryAssemblyPath
    {
        public InstallFolder(string path) : base(path)
        {
        }
    }

    /// <summary>
    /// Test double of 007's stored language preference.
    /// </summary>
    internal sealed class PreferredLanguage : IPreferredLanguageSetting
    {
        public string DefaultValue => null;

        public string Value { get; set; }

        public void WriteSetting()
        {
        }

        public void SetSettingsService(ISettingsService settingsService)
        {
        }
    }
}
