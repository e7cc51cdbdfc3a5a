/*
 * View model for the focus and zoom tab of the image settings. It exposes the zoom, focus and PTZ
 * autofocus setting view models and an autofocus command. Its support and availability checks read
 * the optics setup and digital PTZ capabilities from the group parameters. The tab counts as
 * supported when the optics setup CGI is available or when the PTZ check passes.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    using System.Windows.Input;

    using Telvonex.Core.Contracts;
    using Telvonex.Vapix.Optics;
    using Telvonex.Vapix.Ptz;

    using CameraCompanion.Cameras.FocusAndZoom;
    using CameraCompanion.Devices.Ptz;

    using Controls;
    using GroupInfo;
    using Properties;

    using static System.Threading.CancellationToken;

    using static System.Threading.Tasks.FailOnFaultedTaskExtensions;

    internal partial class FocusAndZoomControlViewModel : ImageSettingsGroupViewModelBase<FocusAndZoomSettings>
    {
        private readonly ImageSettingsGroupParameters groupParameters;
        private readonly IOpticsService opticsService;
        public override bool IsSupported => OpticsSetupSupported || PtzSupported();

        public override string Name => Resources.ImageSettings_FocusAndZoom;

        public override string TabSelectionAutomationId => "focus_and_zoom_tab";

        public override ImageSettingsGroup ImageSettingsGroup => ImageSettingsGroup.FocusZoom;

        public IntegerImageSettingViewModel Zoom { get; }

        public IntegerImageSettingViewModel Focus { get; }

        public BoolImageSettingViewModel PtzAutofocus { get; }

        public ICommand AutoFocusCommand { get; }

        public bool OpticsSetupSupported => groupParameters.OpticsSetupCapabilities.IsOpticsSetupCgiSupported;


        /// <summary>
        /// Starts the optics autofocus on the camera with no cancellation and returns without
        /// awaiting it. Any fault of the returned task is left to FailOnFaulted.
        /// </summary>
        private void ExecuteAutoFocus()
        {
            opticsService.PerformAutoFocusAsync(groupParameters.Camera, None).FailOnFaulted();
        }

        /// <summary>
        /// When digital PTZ is supported, the answer depends only on whether the default view area
        /// is enabled. If the capabilities are null or digital PTZ is off, the decision falls back
        /// to the base class rule.
        /// </summary>
        private bool PtzSupported()
        {
            var capabilities = groupParameters.DigitalPtzCapabilities;

            if (capabilities != null && capabilities.DigitalPtzSupported)
            {
                return capabilities.IsDefaultViewAreaEnabled;
            }

            return base.IsSupported;
        }
    }
}
