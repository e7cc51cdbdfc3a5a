namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    /// <summary>
    /// Implemented by ToggleMicrophoneCommand.
    /// </summary>
    internal interface IToggleMicrophoneCommand
    {
        void CancelAnyOngoingTransmissions();
    }
}
