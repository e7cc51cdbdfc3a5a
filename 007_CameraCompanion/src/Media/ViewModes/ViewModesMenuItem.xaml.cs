namespace CameraCompanion.Media.ViewModes {
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ViewModesMenuItem.xaml
    /// </summary>
    public partial class ViewModesMenuItem: MenuItem {
        public ViewModesMenuItem() {
            this.InitializeComponent();
        }
    }
}
