/*
 * Code-behind for the fixed stream storage control view; the constructor only loads its markup.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.FixedStreamStorage
{
    internal partial class FixedStreamStorageControlView
    {
        public FixedStreamStorageControlView()
        {
            InitializeComponent();
        }
    }
}
