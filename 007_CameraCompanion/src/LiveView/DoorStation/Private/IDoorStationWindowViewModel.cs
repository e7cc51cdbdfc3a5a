using System;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    /// <summary>
    /// View model for one door-station pop-up; it ends the call when video loses contact, closes when
    /// the call ends, and nudges itself away from other open pop-ups.
    /// </summary>
    internal interface IDoorStationWindowViewModel
    {
        event EventHandler<DoorStationWindowClosedEventArgs> WindowClosed;
    }
}
