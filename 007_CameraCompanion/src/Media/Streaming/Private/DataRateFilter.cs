/*
 * Measures the data rate of a media frame stream while passing every frame unchanged to its single
 * output. The start time and payload length of each sample frame go to the data rate calculator.
 * The resulting smoothed rate is reported through the update callback before the frame is
 * forwarded. Start resets the calculator so each run begins a fresh estimate, and Start and Stop
 * throw if no output has been set.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class DataRateFilter : IDataRateFilter
    {
        private readonly IDataRateCalculator dataRateCalculator;
        private readonly Action<Media.StreamingSessions.DataRate> updateDataRateAction;
        private IWriteFilter<MediaFrame> output;

        public DataRateFilter(IDataRateCalculator dataRateCalculator, Action<Media.StreamingSessions.DataRate> updateDataRateAction)
        {
            Parameter.RequiresNotNull(dataRateCalculator);
            this.dataRateCalculator = dataRateCalculator;
            this.updateDataRateAction = updateDataRateAction;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get { return output; }
            set
            {
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set");
                }

                output = value;
            }
        }

        public void Start()
        {
            if (output == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            Log.Debug("Start");
            // The reset comes before the downstream start, so no rate from a previous run leaks
            // into the first reports.
            this.dataRateCalculator.Reset();
            this.output.Start();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("DataRateFilter", GetHashCode());
        }

        public void Stop()
        {
            if (output == null)
            {
                throw new InvalidOperationException("Output not set");
            }

            Log.Debug("Stop");
            output.Stop();
        }

        public void Write(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame);

            if (mediaFrame.MajorFormat == MajorFormat.MediaSample)
            {
                // Only sample frames count toward the rate; media-type and other frames pass
                // through without touching the calculator.
                this.dataRateCalculator.Append(mediaFrame.StartTime, mediaFrame.GetData().Length);
                updateDataRateAction(new Media.StreamingSessions.DataRate(this.dataRateCalculator.CurrentDataRate));
            }

            this.output.Write(mediaFrame);
        }
    }
}
