using System;

namespace CameraCompanion.Common.Utility
{
    /// <summary>
    /// Helper class that notifies when the clock rolls over to midnight.
    /// </summary>
    internal interface IMidnightNotifier
    {
        IObservable<MidnightNotification> MidnightOccured { get; }
    }
}
