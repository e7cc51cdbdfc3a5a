/*
 * Application-wide list of serial numbers that serves as the setup wizard's discovery filter. It
 * starts empty.
 */
using CameraCompanion.SetupWizard.Discovery.SerialFilter.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class SerialNumberFilterListSetting : ApplicationSetting<SerializableList<string>>,
        ISerialNumberFilterListSetting
    {
        public SerialNumberFilterListSetting() : base(new SerializableList<string>())
        {
        }
    }
}
