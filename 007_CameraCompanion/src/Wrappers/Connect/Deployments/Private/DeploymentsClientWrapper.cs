/*
 * Fetches the deployment installers for a chipset architecture. It turns the architecture enum
 * into the string the deployments client expects and returns the client's data as an immutable
 * list.
 */
namespace CameraCompanion.Wrappers.Connect.Deployments.Private;

using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using global::NorraRia.Deployment;
using CameraCompanion.Wrappers.Connect.Private;
using CameraCompanion.Devices.Chipset;

internal sealed class DeploymentsClientWrapper : IDeploymentsClientWrapper
{
    private readonly IDeploymentsClient deploymentsClient;

    public DeploymentsClientWrapper(IDeploymentsClient deploymentsClient) => this.deploymentsClient = deploymentsClient;

    public async Task<IImmutableList<InstallerDto>> GetInstallersForArchitectureAsync(Architecture architecture, CancellationToken ct)
    {
        var response = await deploymentsClient.GetInstallersForArchitectureAsync(ConvertArchitecture(architecture), ct);
        // On a client error this returns null, not an empty list, so callers must check for null
        // before using the result.
        return response.IsError(nameof(GetInstallersForArchitectureAsync)) ? null : response.Data.ToImmutableArray();
    }

    /// <summary>
    /// Maps each known architecture to a lowercase identifier, with Mips becoming "mipsisa32r2el".
    /// ArmV5Tejl, Cris and any value not listed all become "unknown".
    /// </summary>
    private static string ConvertArchitecture(Architecture architecture) => architecture switch
    {
        Architecture.AArch64 => "aarch64",
        Architecture.ArmV6 => "armv6",
        Architecture.ArmV7 => "armv7",
        Architecture.ArmV7Hf => "armv7hf",
        Architecture.Mips => "mipsisa32r2el",
        Architecture.ArmV5Tejl => "unknown",
        Architecture.Cris => "unknown",
        _ => "unknown"
    };
}
