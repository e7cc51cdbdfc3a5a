/*
 * Code-behind for the storage details control; it only builds the component tree defined in
 * markup.
 */
using System.Windows.Controls;

namespace CameraCompanion.Devices.Storage
{
    internal partial class StorageDetailsView : UserControl
    {
        public StorageDetailsView()
        {
            InitializeComponent();
        }
    }
}
