using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.GroupInfo
{
    /// <summary>
    /// Group info specific for the privacy mask group. For now we just extract
    /// which resolution the privacy mask is based on.
    /// </summary>
    internal sealed class PrivacyMaskGroupInfo : IGroupInfo
    {
        /// <summary>
        /// A null resolution means it could not be found or parsed.
        /// </summary>
        public PrivacyMaskGroupInfo(Resolution privacyMaskResolution)
        {
            PrivacyMaskResolution = privacyMaskResolution;
        }

        public Resolution PrivacyMaskResolution { get;  }
    }
}
