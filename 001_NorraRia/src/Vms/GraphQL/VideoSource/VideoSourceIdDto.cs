/*
 * Wraps the id returned by the create mutation for callers of CreateVideoSourceAsync.
 */
namespace NorraRia.Vms.GraphQL.VideoSource
{
    public class VideoSourceIdDto
    {
        public VideoSourceIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
