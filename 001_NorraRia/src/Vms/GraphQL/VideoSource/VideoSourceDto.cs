/*
 * Immutable video source record returned by both video source queries, with a nested device
 * reference. Neither query in VmsRequestBuilder selects videoProvider or tiltOrientation, and the
 * resource group list query does not select originalId, so those values are not requested there.
 * Values are set only through the constructor.
 */
namespace NorraRia.Vms.GraphQL.VideoSource
{
    public class VideoSourceDto
    {
        public VideoSourceDto(string id, string originalId, string name, string arn, DeviceReferenceDto device,
            int index, string videoProvider, string tiltOrientation, string supportedImageResolutions)
        {
            Id = id;
            OriginalId = originalId;
            Name = name;
            Arn = arn;
            Device = device;
            Index = index;
            VideoProvider = videoProvider;
            TiltOrientation = tiltOrientation;
            SupportedImageResolutions = supportedImageResolutions;
        }

        public string Id { get; }
        public string OriginalId { get; }
        public string Name { get; }
        public string Arn { get; }
        public DeviceReferenceDto Device { get; }
        public int Index { get; }
        public string VideoProvider { get; }
        public string TiltOrientation { get; }
        public string SupportedImageResolutions { get; }
    }
}
