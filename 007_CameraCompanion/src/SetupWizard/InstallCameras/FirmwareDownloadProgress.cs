using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard.InstallCameras;

/// <summary>
/// Used to pass firmware download progress.
/// </summary>
public class FirmwareDownloadProgress
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="modelName">The model name for the device.</param>
    /// <param name="progress">The firmware download progress.</param>
    public FirmwareDownloadProgress(string modelName, IProgress<double> progress)
    {
        // Only the progress sink is required; the model name may be null.
        Parameter.RequiresNotNull(progress, nameof(progress));

        ModelName = modelName;
        Progress = progress;
    }

    /// <summary>
    /// Gets the model name for the device.
    /// </summary>
    public string ModelName { get; }

    /// <summary>
    /// Gets the firmware download progress.
    /// </summary>
    public IProgress<double> Progress { get; }
}
