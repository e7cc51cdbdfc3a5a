using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Core.Contracts;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.SetupWizard.Passphrase;
using CameraCompanion.Sites;
using Common;

namespace CameraCompanion.SetupWizard.InstallCameras;

/// <summary>
/// Class representing required parameter to install a device.
/// </summary>
internal class InstallDevicesParameters
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="allDevices">All devices.</param>
    /// <param name="devicesToUpgrade">Devices that should receive a firmware upgrade.</param>
    /// <param name="secureDevicePassword">The device password.</param>
    /// <param name="diskEncryptionInformation">The disk encryption information.</param>
    /// <param name="site">The site the devices are being installed on.</param>
    /// <param name="installSteps">The install steps.</param>
    public InstallDevicesParameters(
        IImmutableList<WizardDevice> allDevices,
        IImmutableList<WizardDevice> devicesToUpgrade,
        DevicePassword secureDevicePassword,
        IDictionary<SerialNumber, DiskEncryptionInformation> diskEncryptionInformation,
        Site site,
        IImmutableList<InstallStep> installSteps)
    {
        // Every argument except the password is checked for null, so an incomplete parameter set
        // fails here instead of partway through installation.
        Parameter.RequiresNotNull(allDevices, nameof(allDevices));
        Parameter.RequiresNotNull(devicesToUpgrade, nameof(devicesToUpgrade));

        // An empty device password is rejected, since the installed devices would otherwise get no
        // usable password.
        Parameter.Requires(!secureDevicePassword.IsEmpty, "Must not be empty");

        Parameter.RequiresNotNull(diskEncryptionInformation, nameof(diskEncryptionInformation));
        Parameter.RequiresNotNull(site, nameof(site));
        Parameter.RequiresNotNull(installSteps, nameof(installSteps));

        // The lists are immutable, but the dictionary is kept as passed, so changes made to it by
        // the caller later are seen here.
        AllDevices = allDevices;
        DevicesToUpgrade = devicesToUpgrade;
        SecureDevicePassword = secureDevicePassword;
        DiskEncryptionInformation = diskEncryptionInformation;
        Site = site;
        InstallSteps = installSteps;
    }

    /// <summary>
    /// Gets all devices.
    /// </summary>
    public IImmutableList<WizardDevice> AllDevices { get; }

    /// <summary>
    /// Gets the devices that should receive a firmware upgrade.
    /// </summary>
    public IImmutableList<WizardDevice> DevicesToUpgrade { get; }

    /// <summary>
    /// Gets the device password.
    /// </summary>
    public DevicePassword SecureDevicePassword { get; }

    /// <summary>
    /// Gets the disk encryption information.
    /// </summary>
    public IDictionary<SerialNumber, DiskEncryptionInformation> DiskEncryptionInformation { get; }

    /// <summary>
    /// Gets the site to assign the devices to.
    /// </summary>
    public Site Site { get; }

    /// <summary>
    /// Gets the install steps.
    /// </summary>
    public IImmutableList<InstallStep> InstallSteps { get; }
}
