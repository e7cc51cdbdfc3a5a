namespace CameraCompanion.Recordings.Continuous.DetailsPane
{
    /// <summary>
    /// The details pane's view of the continuous recording settings of the selected camera.
    /// </summary>
    internal interface IContinuousSettingsControlViewModel
    {
    }
}
