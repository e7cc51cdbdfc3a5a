/*
 * Shows a configuration error dialog for a set of cameras, for several serial numbers or for a
 * single one.
 */
using System.Collections.Generic;
using System.Linq;
using CameraCompanion.ApplicationWindow.Error;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Session;
using CameraCompanion.SignOut;
using Telvonex.UI.Mvvm;
using TelvonexCommon = global::Common;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by ConfigurationErrorHandler.
    /// </summary>
    public interface IConfigurationErrorHandler
    {
        void ShowErrorDialog(IEnumerable<Camera> cameras);

        /// <summary>
        /// SerialNumber is reached through the TelvonexCommon alias. Inside
        /// CameraCompanion.Configuration, the bare name Common would resolve to
        /// CameraCompanion.Common first.
        /// </summary>
        void ShowErrorDialog(IEnumerable<TelvonexCommon.SerialNumber> serialNumbers);

        void ShowErrorDialog(TelvonexCommon.SerialNumber serialNumber);
    }
}
