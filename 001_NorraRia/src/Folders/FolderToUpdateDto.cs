/*
 * Builds the request body for updating a folder: its new name, an optional parent reference and
 * its attributes.
 */
using System.Collections.Generic;
using System.Linq;

using NorraRia.Common;
using Newtonsoft.Json;

using Required = Newtonsoft.Json.Required;

namespace NorraRia.Folders
{
    [JsonObject]
#pragma warning disable SA1649 // File name should match first type name
    public class FolderToUpdateDto
#pragma warning restore SA1649 // File name should match first type name
    {
        public FolderToUpdateDto(
            string name,
            string parentId,
            IEnumerable<string> attributes)
        {
            // Name is not checked here; the Required.Always attribute below makes serialization
            // fail if it is null.
            Name = name;
            // A null parent id keeps Parent null, the same as in folder creation.
            Parent = parentId is null ? null : new ReferenceDto(parentId);
            Attributes = attributes ?? Enumerable.Empty<string>();
        }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; }

        public ReferenceDto Parent { get; }

        public IEnumerable<string> Attributes { get; }
    }
}
