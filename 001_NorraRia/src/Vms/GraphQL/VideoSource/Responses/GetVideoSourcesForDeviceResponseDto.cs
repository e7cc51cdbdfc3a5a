/*
 * Typed response for the single-device query, holding the device record.
 */
namespace NorraRia.Vms.GraphQL.VideoSource.Responses
{
    internal class GetVideoSourcesForDeviceResponseDto
    {
        public DeviceDto Device { get; set; }
    }
}
