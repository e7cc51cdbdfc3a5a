using System.Windows.Controls;

namespace CameraCompanion.Media.Status 
{
    /// <summary>
    /// Interaction logic for StatusControl.xaml
    /// </summary>
    public partial class StatusControl : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the shown status comes from the bound view model.
        /// </summary>
        public StatusControl()
        {
            InitializeComponent();
        }
    }
}
