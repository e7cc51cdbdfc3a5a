/*
 * An integer setting whose value and optional bounds may all be null; the bounds are only stored,
 * not checked against the value.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.SettingTypes
{
    internal class IntegerImageSetting : ImageSetting<int?>
    {
        public IntegerImageSetting(bool isSupported, string parameterPath, int? value = null, int? minimumValue = null, int? maximumValue = null)
            : base(isSupported, parameterPath, value)
        {
            MinimumValue = minimumValue;
            MaximumValue = maximumValue;
        }

        public int? MinimumValue { get; }

        public int? MaximumValue { get; }
    }
}
