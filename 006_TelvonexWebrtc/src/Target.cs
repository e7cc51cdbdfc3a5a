/*
 * Identifies a proxy target by id and organization id; it prints as its id.
 */
namespace Telvonex.Webrtc
{
    public class Target
    {
        public Target(string id, string organizationId)
        {
            Id = id;
            OrganizationId = organizationId;
        }

        public string Id { get; }
        public string OrganizationId { get; }

        /// <summary>
        /// A null Id prints as an empty string.
        /// </summary>
        public override string ToString() => Id ?? "";
    }
}
