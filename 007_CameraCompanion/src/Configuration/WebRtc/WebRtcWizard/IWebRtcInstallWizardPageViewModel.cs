/*
 * The WebRTC wizard's install page; declares nothing beyond IWizardPage.
 */
using CameraCompanion.Wizard;
namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard
{
    internal interface IWebRtcInstallWizardPageViewModel : IWizardPage
    {
    }
}
