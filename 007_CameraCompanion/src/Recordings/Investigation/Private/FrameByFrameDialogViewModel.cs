/*
 * Dialog view model that creates the frame-by-frame control view model for the chosen camera. It
 * hands the control a callback that closes the dialog with a true result.
 */
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.ConsistentDialogs;
using CameraCompanion.Recordings.Investigation.Private.StreamTranscoding;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Common.Help;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal class FrameByFrameDialogViewModel : ConsistentDialogViewModelBase, IFrameByFrameDialogViewModel
    {
        public FrameByFrameDialogViewModel(
            IHelpService helpService,
            IFrameByFrameDialogSettings dialogSettings,
            Func<FrameByFrameControlViewModelParameters, IFrameByFrameControlViewModel> frameByFrameControlViewModelProvider,
            Camera selectedCamera)
            : base(dialogSettings, helpService, HelpId.MultiSelectionExJpeg)
        {
            Parameter.RequiresNotNull(dialogSettings);
            Parameter.RequiresNotNull(frameByFrameControlViewModelProvider);
            Parameter.RequiresNotNull(selectedCamera);
            
            // The control gets CloseDialog as its close action, so its CloseCommand ends this
            // dialog.
            FrameByFrameControlViewModel = frameByFrameControlViewModelProvider(FrameByFrameControlViewModelParameters.Create(CloseDialog, selectedCamera));
        }

        public IFrameByFrameControlViewModel FrameByFrameControlViewModel { get; }

        private void CloseDialog()
        {
            // A true result is passed to the base dialog's result command.
            DialogResultCommand.Execute(true);
        }
    }
}
