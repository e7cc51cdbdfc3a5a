using System;

namespace CameraCompanion.Media.Streaming.Private
{
    /// <summary>
    /// This calculator behaves as a Kalman filter: When value are appended with the Append method,
    /// CurrentDataRate will be recalculated to approach the average for all the added sizes in
    /// bytes until the rate is approximately the same as no new datapoints have been added for
    /// five minutes.
    /// </summary>
    internal interface IDataRateCalculator
    {
        /// <summary>
        /// The estimate moves toward the average of the appended sizes.
        /// </summary>
        double CurrentDataRate { get; }

        void Append(DateTime timestamp, int sizeInBytes);

        void Reset();

        /// <summary>
        /// Unlike Append, the name suggests it returns the result of an append without storing it.
        /// </summary>
        double EvaluateAppend(DateTime timestamp, int sizeInBytes);
    }
}
