/*
 * Immutable result of parsing the privacy-mask group. It holds the resolution that mask
 * coordinates are relative to, the shared mask color, one PrivacyMaskSettings per window found,
 * the device's window limit and whether the feature is usable here.
 */
using System.Collections.Immutable;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal sealed class PrivacyMaskSettingsCollection
    {
        public PrivacyMaskSettingsCollection(Resolution referenceResolution, EnumImageSetting color, IImmutableList<PrivacyMaskSettings> settings, int maxNumberOfMaskWindows, bool isSupported)
        {
            Parameter.RequiresNotNull(referenceResolution);
            Parameter.RequiresNotNull(color);
            Parameter.RequiresNotNull(settings);
            // A limit of zero or less is rejected. The parser substitutes 3 only when the value is
            // missing, not when it is out of range.
            Parameter.Requires(maxNumberOfMaskWindows > 0);

            ReferenceResolution = referenceResolution;
            Color = color;
            Settings = settings;
            MaxNumberOfMaskWindows = maxNumberOfMaskWindows;
            IsSupported = isSupported;
        }

        /// <summary>
        /// Comes either from the group-info cache or from the largest resolution the device
        /// reports.
        /// </summary>
        public Resolution ReferenceResolution { get; }
        public EnumImageSetting Color { get; }
        public IImmutableList<PrivacyMaskSettings> Settings { get; }
        public int MaxNumberOfMaskWindows { get; }
        public bool IsSupported { get; }
    }
}
