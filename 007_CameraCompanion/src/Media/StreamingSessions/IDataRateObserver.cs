using System;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// Takes the data rates that videos measure.
    /// </summary>
    internal interface IDataRateObserver : IObserver<VideoDataRate>
    {
    }
}
