/*
 * Code-behind that loads the recorder storage XAML layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.RecorderStorage
{
  internal partial class RecorderStorageView : UserControl
  {
    public RecorderStorageView() => this.InitializeComponent();
  }
}
