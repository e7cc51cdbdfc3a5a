/*
 * Code-behind for the WebRTC devices wizard page; its constructor only loads the XAML-defined
 * content.
 */
namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard
{
    using System.Windows.Controls;

    /// <summary>Interaction logic for WebRtcDevicesWizardPage.xaml</summary>
    public partial class WebRtcDevicesWizardPage : UserControl
    {
        public WebRtcDevicesWizardPage()
        {
            this.InitializeComponent();
        }
    }
}
