/*
 * Code-behind for a wizard page with a device list and a filter box: when the page loads, keyboard
 * focus goes to the device list, and the Find command moves focus to the filter box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using Telvonex.Core.Contracts;
using static System.AttributeTargets;

namespace CameraCompanion.Cameras.AddCameras
{
    internal partial class AddDevicesWizardPage : UserControl
    {
        public AddDevicesWizardPage()
        {
            InitializeComponent();
        }

        private void SelectDevices_Loaded(object sender, RoutedEventArgs e)
        {
            FocusManager.SetFocusedElement(this, DevicesList);
        }

        private void Find_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FocusManager.SetFocusedElement(this, FilterTextBox);
        }        
    }
}
