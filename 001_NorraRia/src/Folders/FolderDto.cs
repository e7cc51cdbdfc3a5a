/*
 * Describes a folder read back from the service: its id, name, a reference to its parent and its
 * attribute strings.
 */
using System.Collections.Generic;

using NorraRia.Common;
using Newtonsoft.Json;

using Required = Newtonsoft.Json.Required;

namespace NorraRia.Folders
{
    [JsonObject]
#pragma warning disable SA1649 // File name should match first type name
    public class FolderDto
#pragma warning restore SA1649 // File name should match first type name
    {
        public FolderDto(string id, string name, ReferenceDto parent, IEnumerable<string> attributes)
        {
            Id = id;
            Name = name;
            // The parent reference is stored as Organization but travels in JSON under the name
            // parent, which matches the constructor's parameter name.
            Organization = parent;
            Attributes = attributes;
        }

        /// <summary>
        /// Required.Always makes Json.NET raise an error when this value is missing or null,
        /// whether reading or writing.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string Id { get; }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; }

        [JsonProperty("parent")]
        public ReferenceDto Organization { get; }

        [JsonProperty(Required = Required.Always)]
        public IEnumerable<string> Attributes { get; }
    }
}
