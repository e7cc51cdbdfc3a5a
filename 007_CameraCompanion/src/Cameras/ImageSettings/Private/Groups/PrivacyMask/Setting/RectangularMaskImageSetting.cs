using System.Collections.Specialized;
using System.Globalization;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Setting
{
    /// <summary>
    /// An image setting for a rectangular mask.
    /// </summary>
    internal sealed class RectangularMaskImageSetting : ImageSetting<MaskPosition>
    {
        private readonly IntegerImageSetting x;
        private readonly IntegerImageSetting y;
        private readonly IntegerImageSetting width;
        private readonly IntegerImageSetting height;

        /// <summary>
        /// The mask counts as supported only when all four integer parameters are, and a missing
        /// value becomes 0, so an absent rectangle reads as 0,0,0,0.
        /// </summary>
        public RectangularMaskImageSetting(
            IntegerImageSetting x, IntegerImageSetting y, IntegerImageSetting width, IntegerImageSetting height)
            : base(x.IsSupported && y.IsSupported && width.IsSupported && height.IsSupported,
                "Not used since we have multiple parameters",
                new MaskPosition(x.Value ?? 0, y.Value ?? 0, width.Value ?? 0, height.Value ?? 0))
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Writes one entry per coordinate parameter, so the device gets four separate values
        /// instead of the single base parameter path.
        /// </summary>
        public override NameValueCollection GetSettingsCollection(MaskPosition value)
        {
            // Note: The ToString is different from the StringConverter. Due to
            // internationalization, the ToString can not be used here since it will
            // produce e.g. Spanish numbers with "," as decimal separator.
            return new NameValueCollection
            {
                { x.ParameterPath, value.X.ToString(CultureInfo.InvariantCulture) },
                { y.ParameterPath, value.Y.ToString(CultureInfo.InvariantCulture) },
                { width.ParameterPath, value.Width.ToString(CultureInfo.InvariantCulture) },
                { height.ParameterPath, value.Height.ToString(CultureInfo.InvariantCulture) }
            };
        }
    }
}
