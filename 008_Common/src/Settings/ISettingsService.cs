/*
 * Single-instance service that reads and writes values for setting objects, with a default
 * supplied on each read.
 */
using Telvonex.Core.DependencyInjection;

namespace Common.Settings
{
    [SingleInstance]
    public interface ISettingsService
    {
        T ReadSetting<T>(IReadSetting<T> setting, T defaultValue);
        
        void WriteSetting<T>(IReadSetting<T> setting, T value);
    }
}
