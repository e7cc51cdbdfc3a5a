/*
 * Code-behind for the site analytics policy view; its constructor only calls InitializeComponent
 * to build the XAML-defined content.
 */
using System.Windows.Controls;

namespace CameraCompanion.Configuration.SiteAnalytics
{
    /// <summary>
    /// Interaction logic for SiteAnalyticsPolicyView.xaml
    /// </summary>
    public partial class SiteAnalyticsPolicyView : UserControl
    {
        public SiteAnalyticsPolicyView()
        {
            InitializeComponent();
        }
    }
}
