namespace CameraCompanion.Cameras.AddCameras.Private
{
    /// <summary>
    /// Implemented by UnlockDeviceViewModel.
    /// </summary>
    internal interface IUnlockDeviceViewModel
    {
    }
}
