/*
 * Builds the request body for creating a folder, normalizing its inputs in the constructor.
 */
using System.Collections.Generic;
using System.Linq;

using NorraRia.Common;
using Newtonsoft.Json;

using static Telvonex.Core.Contracts.Parameter;

using Required = Newtonsoft.Json.Required;

namespace NorraRia.Folders
{
    [JsonObject]
#pragma warning disable SA1649 // File name should match first type name
    public class FolderToCreateDto
#pragma warning restore SA1649 // File name should match first type name
    {
        public FolderToCreateDto(
            string name,
            string organizationId,
            IEnumerable<string> attributes)
        {
            // A null or blank name fails here, before any property is set.
            RequiresNotNullOrWhiteSpace(name);
            Name = name;
            // A null organization id leaves the parent as null rather than wrapping null in a
            // reference.
            Organization = organizationId is null ? null : new ReferenceDto(organizationId);
            // Null attributes become an empty sequence, so the body carries an empty list instead
            // of null.
            Attributes = attributes ?? Enumerable.Empty<string>();
        }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; }

        [JsonProperty("parent")]
        public ReferenceDto Organization { get; }

        public IEnumerable<string> Attributes { get; }
    }
}
