/*
 * Code-behind for a WPF window that only loads its XAML layout.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    using System.Windows;

    internal partial class StorageDialog : Window
    {
        public StorageDialog()
        {
            this.InitializeComponent();
        }
    }
}
