namespace CameraCompanion.Media.Audio.Configuration
{
    /// <summary>
    /// Implemented by AudioConfigurationViewModel.
    /// </summary>
    internal interface IAudioConfigurationViewModel
    {
    }
}
