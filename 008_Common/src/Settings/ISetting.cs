/*
 * Base contract for a single-instance setting. It is given its settings service through
 * SetSettingsService and is written through WriteSetting.
 */
using Telvonex.Core.DependencyInjection;

namespace Common.Settings
{
    [SingleInstance]
    public interface ISetting
    {
        void WriteSetting ();

        void SetSettingsService(ISettingsService settingsService);
    }
}
