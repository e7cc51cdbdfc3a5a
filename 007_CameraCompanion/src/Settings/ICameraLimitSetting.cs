using ApplicationStartup.Services;
using Common.Settings;
using NorraRia.Users;
using Sites.LogIn;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// The most cameras a site may hold.
    /// </summary>
    internal interface ICameraLimitSetting : IReadSetting<int>
    {
    }
}
