namespace CameraCompanion.LiveView.DoorStation
{
    /// <summary>
    /// The call state a door station reports.
    /// </summary>
    public enum CallState
    {
        NoCall,
        IncomingCall,
        OngoingCall,
    }
}
