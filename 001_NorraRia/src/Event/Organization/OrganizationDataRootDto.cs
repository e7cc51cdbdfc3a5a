/*
 * Wraps an organization record under a single Organization property that Newtonsoft requires to be
 * non-null.
 */
using Newtonsoft.Json;

namespace NorraRia.Event.Organization
{
    public class OrganizationDataRootDto
    {
        public OrganizationDataRootDto(OrganizationDataDto organization)
        {
            Organization = organization;
        }

        [JsonProperty(Required = Required.Always)]
        public OrganizationDataDto Organization { get; }
    }
}
