/*
 * Code-behind for the split grid control. The constructor only loads the content defined in XAML.
 */
namespace CameraCompanion.LiveView.FullScreen.Split.Private
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SplitControl.xaml
    /// </summary>
    internal partial class SplitControl : UserControl
    {
        public SplitControl()
        {
            InitializeComponent();
        }
    }
}
