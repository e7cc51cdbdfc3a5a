/*
 * Boolean application setting for extended storage; its value is false until it is changed.
 */
namespace CameraCompanion.Devices.Nvr.System.Private
{
    using global::Common.Settings;

    internal class ExtendedStorageSetting : ApplicationSetting<bool>, IExtendedStorageSetting
    {
        public ExtendedStorageSetting()
            : base(false)
        {
        }
    }
}
