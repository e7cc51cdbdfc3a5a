/*
 * Builds the privacy mask group info for a camera by asking the resolution finder for the mask's
 * resolution string and parsing it with Resolution.TryParse. A null, empty or unparsable string
 * still yields a PrivacyMaskGroupInfo, with a null resolution. So every call returns an object,
 * and callers must check PrivacyMaskResolution before using it.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Devices.ResolutionFinder;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.GroupInfo
{
    /// <summary>
    /// Plugin that extracts the group information for the privacy mask group.
    /// </summary>
    internal sealed class PrivacyMaskGroupInfoPlugin : IGroupInfoRetriever
    {
        private readonly IResolutionFinderService resolutionFinderService;

        public PrivacyMaskGroupInfoPlugin(IResolutionFinderService resolutionFinderService)
        {
            this.resolutionFinderService = resolutionFinderService;
        }

        public async Task<IGroupInfo> RetrieveInfoAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Log.Info($"Retrieving group info for {camera}.");

            string resolutionString = await resolutionFinderService
                .TryGetPrivacyMaskResolutionAsync(camera.Device, default);

            // The empty check comes first, so TryParse only sees non-empty text.
            if (!string.IsNullOrEmpty(resolutionString) && Resolution.TryParse(resolutionString, out Resolution resolution))
            {
                return new PrivacyMaskGroupInfo(resolution);
            }

            return new PrivacyMaskGroupInfo(null);
        }
    }
}
