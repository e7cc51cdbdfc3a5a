namespace CameraCompanion.Configuration.Private.Cameras.Private.DoorStation
{
    /// <summary>
    /// Implemented by DoorStationSettingsDialogViewModel.
    /// </summary>
    internal interface IDoorStationSettingsDialogViewModel
    {
    }
}
