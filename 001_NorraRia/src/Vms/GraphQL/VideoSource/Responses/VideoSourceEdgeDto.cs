/*
 * One edge of the list query's connection, wrapping a single video source node.
 */
namespace NorraRia.Vms.GraphQL.VideoSource.Responses
{
    internal class VideoSourceEdgeDto
    {
        public VideoSourceEdgeDto(VideoSourceDto node)
        {
            Node = node;
        }

        public VideoSourceDto Node { get; }
    }
}
