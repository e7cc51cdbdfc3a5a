/*
 * Immutable device record with its attached video sources, filled from the device query.
 * GetVideoSourcesAsync reads VideoSources and treats a null list as a failed request.
 */
using System.Collections.Generic;

namespace NorraRia.Vms.GraphQL.VideoSource
{
    public class DeviceDto
    {
        public DeviceDto(string id, string model, string originalId, IEnumerable<VideoSourceDto> videoSources)
        {
            Id = id;
            Model = model;
            OriginalId = originalId;
            VideoSources = videoSources;
        }

        public string Id { get; }
        public string Model { get; }
        public string OriginalId { get; }
        public IEnumerable<VideoSourceDto> VideoSources { get; }
    }
}
