/*
 * A string-valued setting adding nothing to the base; enum settings derive from it.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.SettingTypes
{
    internal class StringImageSetting : ImageSetting<string>
    {
        public StringImageSetting(bool isSupported, string parameterPath, string value = null)
            : base(isSupported, parameterPath, value)
        { }        
    }
}
