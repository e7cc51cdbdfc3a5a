/*
 * Wraps the collaborator payload under one Collaborator property that Newtonsoft requires to be
 * present and non-null.
 */
using Newtonsoft.Json;

namespace NorraRia.Event.Collaborator
{
    public class CollaboratorDataRootDto
    {
        public CollaboratorDataRootDto(CollaboratorDataDto collaborator)
        {
            Collaborator = collaborator;
        }

        [JsonProperty(Required = Required.Always)]
        public CollaboratorDataDto Collaborator { get; }
    }
}
