/*
 * Supplies the constant file name ApplicationSettings.xml as a product setting value.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ApplicationSettingsFileName : ProductSetting<string>, IApplicationSettingsFileName
    {
        public ApplicationSettingsFileName()
            : base("ApplicationSettings.xml")
        {
        }
    }
}
