/*
 * Code-behind of the preset name text control; its constructor only loads the XAML defined for it.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;
using Telvonex.UI.Mvvm;
using CameraCompanion.Properties;
using UserControl = System.Windows.Controls.UserControl;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    partial class PtzPresetNameTextControl : UserControl
    {
        public PtzPresetNameTextControl()
        {
            InitializeComponent();
        }
    }
}
