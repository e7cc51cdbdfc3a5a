/*
 * Wraps a list of firmware deployments in one object, so it is serialized or read as a single JSON
 * object.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace NorraRia.Firmware
{
    public sealed class FirmwareDeploymentsDto
    {
        public FirmwareDeploymentsDto(IReadOnlyList<FirmwareDeploymentDto> firmwareDeployments)
        {
            FirmwareDeployments = firmwareDeployments;
        }

        [JsonProperty]
        public IReadOnlyList<FirmwareDeploymentDto> FirmwareDeployments { get; }
    }
}
