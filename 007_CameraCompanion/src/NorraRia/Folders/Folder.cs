/*
 * Immutable folder record. The constructor rejects a null, empty or whitespace id or name, while
 * organizationId is stored unchecked and may be null.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.NorraRia.Folders
{
    public class Folder
    {
        public Folder(string id, string name, string organizationId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));

            Id = id;
            Name = name;
            OrganizationId = organizationId;
        }

        public string Id { get; }
        public string Name { get; }
        public string OrganizationId { get; }
    }
}
