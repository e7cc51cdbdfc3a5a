/*
 * Code-behind for the integer image-setting control; its constructor only loads the XAML-defined
 * layout.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    /// <summary>
    /// Interaction logic for IntegerImageSettingControl.xaml
    /// </summary>
    internal partial class IntegerImageSettingControl : ImageSettingBaseView
    {
        public IntegerImageSettingControl()
        {
            InitializeComponent();
        }
    }
}
