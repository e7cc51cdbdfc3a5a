/*
 * Carries a camera id and the command that opens the storage dialog to a status view model.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using System.Windows.Input;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Status
{
    internal class StatusViewModelParameters
    {
        public StatusViewModelParameters(CameraId cameraId, ICommand openStorageDialogCommad)
        {
            // CameraId.None and a null command are rejected by the Parameter checks before the
            // properties are set.
            Parameter.Requires(cameraId != CameraId.None);
            Parameter.RequiresNotNull(openStorageDialogCommad);
            CameraId = cameraId;
            OpenStorageDialogCommad = openStorageDialogCommad;
        }

        public CameraId CameraId { get; }

        public ICommand OpenStorageDialogCommad { get; }
    }
}
