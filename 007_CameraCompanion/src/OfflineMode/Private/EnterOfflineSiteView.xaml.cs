/*
 * Code-behind for the offline site entry view; it only loads the layout defined in XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace CameraCompanion.OfflineMode.Private
{
    /// <summary>
    /// Interaction logic for EnterOfflineSiteView.xaml.
    /// </summary>
    internal partial class EnterOfflineSiteView : UserControl
    {
        public EnterOfflineSiteView()
        {
            InitializeComponent();
        }
    }
}
