/*
 * View model for the motion detection dialog, composed of three child view models built in its
 * constructor: a live video control for the camera, a configuration control chosen by
 * configuration type, and a visual confirmation view model. The overlay, the resulting
 * configuration and the remove-point command are forwarded from the configuration control. This
 * lets the dialog bind to one object while the configuration control does the editing.
 */
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.ViewModes;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.VisualConfirmation;
using Common.Help;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    internal class VmdDialogViewModel : ExtendedDialogViewModelBase, IVmdDialogViewModel
    {
        private readonly IHelpService helpService;

        public VmdDialogViewModel(VmdDialogViewModelParameters parameters,
            IHelpService helpService,
            System.Func<Media.Video.VideoControlViewModelParameters, IVmdVideoControlViewModel> cameraControlProvider, 
            IVmdConfigControlViewModelProvider vmdConfigControlViewModelProvider,
            IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder,
            System.Func<Cameras.Camera, IVisualConfirmationViewModel> visualConfirmationViewModelProvider)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            this.helpService = helpService;

            // The video control is built for the high quality stream profile, with an area
            // identity derived from the camera id; of the five trailing positional flags of
            // VideoControlViewModelParameters, the first is true and the other four are false.
            VmdVideoControlViewModel = cameraControlProvider(
                new Media.Video.VideoControlViewModelParameters(
                    parameters.Camera, 
                    Media.StreamProfiles.StreamProfileQuality.High, 
                    viewModeAreaIdentityBuilder.ToGlobalIdentifier(parameters.Camera.Id),
                    true,
                    false,
                    false,
                    false,
                    false));

            // The provider throws ArgumentException for a configuration type it does not know, so
            // constructing this view model fails in that case.
            VmdConfigControlViewModel = vmdConfigControlViewModelProvider.Provide(parameters.Camera, parameters.VmdConfiguration);
            VisualConfirmationViewModel = visualConfirmationViewModelProvider(parameters.Camera);
        }

        public IVmdVideoControlViewModel VmdVideoControlViewModel { get; }
        public IVmdConfigControlViewModel VmdConfigControlViewModel { get; }
        public IVisualConfirmationViewModel VisualConfirmationViewModel { get; }

        public IViewModelBase OverlayControlViewModel => VmdConfigControlViewModel.OverlayControlViewModel;
        /// <summary>
        /// Each read calls GetNewVmdConfiguration on the configuration control; VmdDialogService
        /// reads it only after the dialog is accepted.
        /// </summary>
        public IVmdConfiguration VmdConfiguration =>  VmdConfigControlViewModel.GetNewVmdConfiguration();
        public ICommand RemoveSelectedPointCommand => VmdConfigControlViewModel.RemoveSelectedPointCommand;

        protected override void ShowHelp()
        {
            const HelpId helpId = HelpId.ProfileMotion;
            Log.Info("ControlEvent - show help id: {0}", helpId);
            helpService.ShowHelp(helpId);
        }
    }
}
