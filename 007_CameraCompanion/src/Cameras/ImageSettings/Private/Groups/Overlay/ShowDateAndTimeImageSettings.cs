/*
 * Boolean setting that controls both the date and the time overlay parameters through one value.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    using System.Collections.Specialized;
    using SettingTypes;
    internal partial class ShowDateAndTimeImageSettings : BoolImageSetting
    {
        private readonly BoolImageSetting showDateImageSetting;
        private readonly BoolImageSetting showTimeImageSetting;

        /// <summary>
        /// Produces two entries, keyed by each inner setting's ParameterPath. Both get the string
        /// form of the same value, so passing true switches date and time on together.
        /// </summary>
        public override NameValueCollection GetSettingsCollection(bool? value)
        {
            var result = new NameValueCollection
            {
                {this.showDateImageSetting.ParameterPath, this.showDateImageSetting.GetStringRepresentation(value)},
                {this.showTimeImageSetting.ParameterPath, this.showTimeImageSetting.GetStringRepresentation(value)}
            };

            return result;
        }
    }
}
