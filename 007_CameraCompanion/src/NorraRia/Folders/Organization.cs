/*
 * Immutable organization record. The constructor rejects a null, empty or whitespace name or id
 * before storing either one.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.NorraRia.Folders
{
    public class Organization
    {
        public Organization(string name, string id)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            Name = name;
            Id = id;
        }

        public string Name { get; }
        public string Id { get; }
    }
}
