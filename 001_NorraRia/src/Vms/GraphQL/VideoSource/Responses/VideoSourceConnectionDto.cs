/*
 * Connection wrapper from the list query. Each edge holds one video source, and
 * GetAllVideoSourcesForResourceGroupAsync flattens the edges to their nodes.
 */
using System.Collections.Generic;

namespace NorraRia.Vms.GraphQL.VideoSource.Responses
{
    internal class VideoSourceConnectionDto
    {
        public VideoSourceConnectionDto(IEnumerable<VideoSourceEdgeDto> edges)
        {
            Edges = edges;
        }

        public IEnumerable<VideoSourceEdgeDto> Edges { get; }
    }
}
