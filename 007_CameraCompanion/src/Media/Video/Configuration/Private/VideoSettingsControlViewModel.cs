/*
 * Backs the video rendering settings, where the stored value is a force-software flag, the inverse
 * of the hardware rendering switch. When the render capability service reports no hardware
 * support, the switch reads off whatever is stored and a warning becomes visible.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Common.Settings;

namespace CameraCompanion.Media.Video.Configuration.Private
{
    internal class VideoSettingsControlViewModel : ViewModelBase
    {
        private readonly IRenderCapabilityService renderCapabilityService;
        private readonly IForceSoftwareRenderingSetting forceSoftwareRenderingSetting;

        public VideoSettingsControlViewModel(
            IRenderCapabilityService renderCapabilityService,
            IForceSoftwareRenderingSetting forceSoftwareRenderingSetting)
        {
            this.renderCapabilityService = renderCapabilityService;
            this.forceSoftwareRenderingSetting = forceSoftwareRenderingSetting;
        }

        public Visibility RenderingWarningVisibility => IsHardwareRenderingAvailable ? Visibility.Collapsed : Visibility.Visible;

        public bool IsHardwareRenderingAvailable => renderCapabilityService.IsHardwareRenderingSupported;

        public bool IsUsingHardwareRendering
        {
            get { return IsHardwareRenderingAvailable && !forceSoftwareRenderingSetting.Value; }
            // Turning the switch on stores false, and turning it off stores true.
            set { forceSoftwareRenderingSetting.Value = !value; }
        }
    }
}
