/*
 * Code-behind for the hardware decoding view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace CameraCompanion.Media.Video.Configuration.Private
{
    internal partial class HardwareDecodingControl : UserControl
    {
        public HardwareDecodingControl()
        {
            InitializeComponent();
        }
    }
}
