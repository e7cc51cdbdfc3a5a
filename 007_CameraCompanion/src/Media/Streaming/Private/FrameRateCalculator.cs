/*
 * Estimates a frame rate from successive timestamps by averaging the interval between them. It
 * uses a plain running mean over the first ten frames, then an exponential moving average weighted
 * by smoothingFactor. Append commits a timestamp, and EvaluateAppend reports the rate that
 * appending would give without changing state. DateTime.MinValue in latestSampleTime marks that no
 * sample has been seen yet.
 */
using System;
using Telvonex.Core;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class FrameRateCalculator
    {
        private readonly double smoothingFactor;

        private double currentSecondsPerSample;
        private DateTime latestSampleTime;
        private int frameCounter;

        public FrameRateCalculator(double smoothingFactor)
        {
            Parameter.Requires(smoothingFactor >= 0);
            Parameter.Requires(smoothingFactor <= 1);

            this.smoothingFactor = smoothingFactor;

            Reset();
        }

        public double CurrentFrameRate
        {
            get
            {
                // Stays 0 until a second timestamp has been appended, since a single sample gives
                // no interval.
                if (currentSecondsPerSample == 0)
                {
                    return 0;
                }

                return 1.0 / currentSecondsPerSample;
            }
        }

        public void Append(DateTime timestamp)
        {
            if (latestSampleTime == DateTime.MinValue)
            {
                frameCounter = 1;
            }
            else
            {
                frameCounter++;

                var secondsSinceLastSample = GetSecondsSinceLastSample(timestamp);

                currentSecondsPerSample = CalculateCurrentSecondsPerSample(secondsSinceLastSample, frameCounter);
            }

            latestSampleTime = timestamp;
        }

        public double EvaluateAppend(DateTime timestamp)
        {
            if (latestSampleTime == DateTime.MinValue)
            {
                return 0;
            }

            var secondsSinceLastSample = GetSecondsSinceLastSample(timestamp);

            // frameCounter + 1 is at least 2 here because a sample already exists, so the
            // precondition in CalculateCurrentSecondsPerSample holds.
            var currentSecondsPerSampleTemp = CalculateCurrentSecondsPerSample(secondsSinceLastSample, frameCounter + 1);

            return 1.0 / currentSecondsPerSampleTemp;
        }

        public void Reset()
        {
            currentSecondsPerSample = 0;
            latestSampleTime = DateTime.MinValue;
            frameCounter = 0;
        }

        private double CalculateCurrentSecondsPerSample(double secondsSinceLastSample, int frameNumber)
        {
            Parameter.Requires(frameNumber > 1);

            // For frames 2 to 10 the weight 1/(n-1) makes the result the exact mean of all
            // intervals so far. Frame 2 takes its interval as is, and frame 3 averages 0.040 s and
            // 0.020 s to 0.030 s (33.3 fps). Later frames use the fixed factor, so a factor of
            // 0.03 moves the average 3% toward each new interval.
            if (frameNumber <= 10)
            {
                var arithmeticMeanFactor = 1.0 / (frameNumber - 1);
                return arithmeticMeanFactor * secondsSinceLastSample + (1 - arithmeticMeanFactor) * currentSecondsPerSample;
            }

            return smoothingFactor * secondsSinceLastSample + (1 - smoothingFactor) * currentSecondsPerSample;
        }

        private double GetSecondsSinceLastSample(DateTime sampleTime) => (sampleTime - latestSampleTime).TotalSeconds;
    }
}
