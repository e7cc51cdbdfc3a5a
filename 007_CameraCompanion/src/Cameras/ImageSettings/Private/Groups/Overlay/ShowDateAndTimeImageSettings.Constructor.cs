namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    using SettingTypes;

    internal partial class ShowDateAndTimeImageSettings
    {
        /// <summary>
        /// Supported when both parameters are; on when both are shown, off when either is hidden.
        /// </summary>
        public ShowDateAndTimeImageSettings(BoolImageSetting showDateImageSetting, BoolImageSetting showTimeImageSetting)
            : base(showDateImageSetting.IsSupported && showTimeImageSetting.IsSupported,
                showDateImageSetting.ParameterPath,
                showDateImageSetting.Value & showTimeImageSetting.Value)
        {
            this.showDateImageSetting = showDateImageSetting;
            this.showTimeImageSetting = showTimeImageSetting;
        }
    }
}
