using System.Windows.Controls;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite
{
    internal partial class VmdLiteConfigControl : UserControl
    {
        public VmdLiteConfigControl()
        {
            // Layout is built in code-behind or by the view model; the XAML holds only an empty
            // grid.
            InitializeComponent();
        }
    }
}
