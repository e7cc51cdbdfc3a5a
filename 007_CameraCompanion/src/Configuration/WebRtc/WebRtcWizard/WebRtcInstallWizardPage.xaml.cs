/*
 * Code-behind for the WebRTC install page view, which only loads its XAML content.
 */
using System.Windows.Controls;

namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard
{
    public partial class WebRtcInstallWizardPage : UserControl
    {
        public WebRtcInstallWizardPage()
        {
            InitializeComponent();
        }
    }
}
