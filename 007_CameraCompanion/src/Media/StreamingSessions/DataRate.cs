namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// The measured data rate of a stream.
    /// </summary>
    public class DataRate
    {
        public DataRate(double currentDataRate)
        {
            this.CurrentDataRate = currentDataRate;
        }

        public double CurrentDataRate { get; }
    }
}
