/*
 * Code-behind for the string image-setting control; its constructor only loads the XAML-defined
 * layout.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    /// <summary>
    /// Interaction logic for StringImageSettingControl.xaml
    /// </summary>
    internal partial class StringImageSettingControl : ImageSettingBaseView
    {
        public StringImageSettingControl()
        {
            InitializeComponent();
        }
    }
}
