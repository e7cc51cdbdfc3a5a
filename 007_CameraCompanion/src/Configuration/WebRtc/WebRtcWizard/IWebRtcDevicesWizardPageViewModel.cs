/*
 * A page of the WebRTC wizard; declares nothing beyond IWizardPage.
 */
using CameraCompanion.Wizard;
namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard
{
    internal interface IWebRtcDevicesWizardPageViewModel : IWizardPage
    {
    }
}
