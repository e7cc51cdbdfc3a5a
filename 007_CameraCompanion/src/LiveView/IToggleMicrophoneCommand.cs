namespace CameraCompanion.LiveView
{
    internal interface IToggleMicrophoneCommand
    {
        void CancelAnyOngoingTransmissions();
    }
}
