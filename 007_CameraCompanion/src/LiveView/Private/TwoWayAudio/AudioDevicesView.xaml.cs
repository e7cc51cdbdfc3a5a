using System.Windows.Controls;

namespace CameraCompanion.LiveView.Private.TwoWayAudio;

/// <summary>
/// Interaction logic for AudioDevicesView.xaml
/// </summary>
internal partial class AudioDevicesView : UserControl
{
  internal AudioDevicesView()
  {
    // Loads the XAML; the view model is expected to come from the data context, not from this
    // class.
    InitializeComponent();
  }
}
