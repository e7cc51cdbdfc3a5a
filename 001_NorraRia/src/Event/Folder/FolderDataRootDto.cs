/*
 * Wraps a folder record under one required Folder property for folder event payloads.
 */
using Newtonsoft.Json;

namespace NorraRia.Event.Folder
{
    public class FolderDataRootDto
    {
        public FolderDataRootDto(FolderDataDto folder)
        {
            Folder = folder;
        }

        [JsonProperty(Required = Required.Always)]
        public FolderDataDto Folder { get; }
    }
}
