/*
 * Pairs whether removal was confirmed with the chosen options; the class sets both values only in
 * its constructor.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class RemoveConfirmation
    {
        public RemoveConfirmation(bool isRemoveConfirmed, RemoveCameraOptions removeCameraOptions)
        {
            IsRemoveConfirmed = isRemoveConfirmed;
            RemoveCameraOptions = removeCameraOptions;
        }

        public bool IsRemoveConfirmed { get; private set; }

        public RemoveCameraOptions RemoveCameraOptions { get; private set; }
    }
}
