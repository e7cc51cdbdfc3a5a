using System.Windows.Controls;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite
{
    internal partial class VmdLiteConfigControl : UserControl
    {
        public VmdLiteConfigControl()
        {
            // The XAML binds the exclude area count and the filters of the loaded configuration.
            InitializeComponent();
        }
    }
}
