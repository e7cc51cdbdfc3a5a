using ApplicationStartup.Services;
using CameraCompanion.SetupWizard.Discovery.Private;
using Common.Settings;
using NorraRia.Users;
using Sites.LogIn;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// The options of device discovery.
    /// </summary>
    internal interface IDiscoveryOptionsSettings : IReadSetting<DiscoveryOptionsSettings>
    {
    }
}
