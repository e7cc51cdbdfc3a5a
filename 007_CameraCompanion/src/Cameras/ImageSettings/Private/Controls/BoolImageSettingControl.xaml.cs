/*
 * Code-behind for a WPF view of a boolean image setting; it loads its markup and inherits
 * everything else from ImageSettingBaseView.
 */
using System.Windows;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    /// <summary>
    /// Interaction logic for BoolImageSettingControl.xaml
    /// </summary>
    internal partial class BoolImageSettingControl : ImageSettingBaseView
    {
        public BoolImageSettingControl()
        {
            InitializeComponent();
        }
    }
}
