namespace CameraCompanion.LiveView.Private.AudioTransmission
{
    /// <summary>
    /// Implemented by MicrophoneChecker.
    /// </summary>
    internal interface IMicrophoneChecker
    {
        bool IsAnyMicrophoneAvailable { get; }
    }
}
