using Telvonex.Vapix.ActionRules.Actions;
using V1 = Telvonex.Vapix.ActionRules.Actions.V1;
using V2 = Telvonex.Vapix.ActionRules.Actions.V2;

namespace CameraCompanion.SetupWizard.InstallCameras;

/// <summary>
/// API used to set up ActionRules.
/// </summary>
public static class StatusActionRuleApi
{
    /// <summary>
    /// Id for SD_DISK.
    /// </summary>
    internal const string SdDiskId = "SD_DISK";

    /// <summary>
    /// Id for NetworkShare.
    /// </summary>
    internal const string NetworkShareId = "NetworkShare";

    /// <summary>
    /// LED action.
    /// </summary>
    internal static readonly Action LedActionV1 = new V1.LedControl(
        "Activate LED", "statusled",
        new[]
        {
            V1.LedColor.Yellow,
            V1.LedColor.Green
        },
        V1.LedDuration.Forever,
        250);

    /// <summary>
    /// Same LED pattern as the V1 action, but using the unlimited LED control with no duration
    /// argument.
    /// </summary>
    internal static readonly Action LedActionV2 = new V2.LedControlUnlimited(
        "Activate LED", "statusled",
        new[]
        {
            V2.LedColor.Yellow,
            V2.LedColor.Green
        },
        250);
}
