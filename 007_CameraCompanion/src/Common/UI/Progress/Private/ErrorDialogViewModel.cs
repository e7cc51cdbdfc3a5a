/*
 * Error dialog model for cameras. It turns each failed camera id into its display name. Whether
 * all cameras failed decides the warning text and whether one element of the dialog is visible.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;

namespace CameraCompanion.Common.UI.Progress.Private
{
    using Properties;

    internal class ErrorDialogViewModel : ExtendedDialogViewModelBase, IErrorDialogViewModel
    {
        private readonly bool allCamerasFailed;

        public ErrorDialogViewModel(IEnumerable<CameraId> cameraIdsWithError, INameService nameService, bool allCamerasFailed = false)
        {
            Parameter.RequiresNotNull(cameraIdsWithError);
            // An empty id sequence fails this precondition, and the sequence is then enumerated
            // again below.
            Parameter.Requires(cameraIdsWithError.Any());

            // Ids the name service cannot name are dropped, so the list can be empty even though
            // the input was not. For example, three ids where one has no name give two entries.
            this.CamerasWithError = cameraIdsWithError.Select(c =>
                    nameService.TryGetName(c, out string name) ? name : null)
                .Where(n => n != null)
                .ToList();

            this.allCamerasFailed = allCamerasFailed;
        }

        public IEnumerable<string> CamerasWithError { get;  }

        /// <summary>
        /// Hidden when all cameras failed and visible when only some did.
        /// </summary>
        public Visibility AllCamerasFailedVisibility => allCamerasFailed ? Visibility.Hidden : Visibility.Visible;

        public string WarningText => this.allCamerasFailed ? Resources.ErrorDialogViewModel_AllCamerasFailed :
            Resources.ErrorDialogViewModel_SomeCamerasFailed;

        public override Visibility HelpVisibility => Visibility.Hidden;

        protected override void ShowHelp()
        {
            throw new System.NotSupportedException();
        }
    }
}
