/*
 * Code-behind for the slot item view; it only loads its markup.
 */
using System.Windows.Controls;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot
{
    internal partial class SlotItemView : UserControl
    {
        public SlotItemView()
        {
            InitializeComponent();
        }
    }
}
