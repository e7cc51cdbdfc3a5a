/*
 * Holds a folder's id and its optional attribute list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace NorraRia.Event.Folder
{
    public class FolderDataDto
    {
        private readonly IEnumerable<string> attributes;

        public FolderDataDto(IEnumerable<string> attributes, string id)
        {
            this.attributes = attributes;
            Id = id;
        }

        [JsonProperty(Required = Required.Always)]
        public string Id { get; }

        /// <summary>
        /// Returns the stored sequence as is. It returns false only when attributes is null, so an
        /// empty list still returns true.
        /// </summary>
        public bool TryGetAttributes(out IEnumerable<string> folderAttributes)
        {
            folderAttributes = attributes;

            return folderAttributes != null;
        }
    }
}
