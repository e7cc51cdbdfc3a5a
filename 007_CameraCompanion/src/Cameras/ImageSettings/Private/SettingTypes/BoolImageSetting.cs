/*
 * A nullable boolean setting that maps true and false onto two caller-supplied strings.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.SettingTypes
{
    internal class BoolImageSetting : ImageSetting<bool?>
    {
        public BoolImageSetting(bool isSupported, string parameterPath, bool? value = null, string trueValue = null, string falseValue = null)
            : base(isSupported, parameterPath, value)
        {
            TrueValue = trueValue;
            FalseValue = falseValue;
        }

        public string TrueValue { get; }
        public string FalseValue { get; }

        /// <summary>
        /// Only true maps to TrueValue; false and null both map to FalseValue, which is null when
        /// not supplied.
        /// </summary>
        public override string GetStringRepresentation(bool? value)
        {
            return value == true ? TrueValue : FalseValue;
        }
    }
}
