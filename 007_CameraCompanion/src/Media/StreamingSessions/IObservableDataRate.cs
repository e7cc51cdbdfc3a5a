using System;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// The data rates that videos measure, as they come.
    /// </summary>
    internal interface IObservableDataRate : IObservable<VideoDataRate>
    {
    }
}
