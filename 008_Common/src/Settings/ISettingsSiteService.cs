using Telvonex.Core.DependencyInjection;

namespace Common.Settings
{
    /// <summary>
    ///     Service for informing about current site.
    /// </summary>
    [SingleInstance]
    public interface ISettingsSiteService
    {
        /// <summary>
        ///     Current site name.
        /// </summary>
        string CurrentSiteName { get; }
    }
}
