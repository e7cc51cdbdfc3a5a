/*
 * Estimates a data rate in bytes per second from timestamped sample sizes, smoothing both the
 * interval between samples and the bytes per sample. Append updates that state, EvaluateAppend
 * computes the rate a sample would give without storing anything, and Reset returns to the initial
 * state. The smoothing factor starts at the initial value and falls by 0.01 after each Append
 * while it is above the lowest value, so later samples move the estimate less.
 */
using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class DataRateCalculator : IDataRateCalculator
    {
        private const double DefaultInitialSmoothingFactor = 0.3;
        private const double DefaultLowestSmoothingFactor = 0.01;
        private const double SmoothingFactorDecreaseStep = 0.01;
        private readonly double initialSmoothingFactor;
        private readonly double lowestSmoothingFactor;
        private double currentBytesPerSample;
        private double currentSecondsPerSample;
        /// <summary>
        /// DateTime.MinValue marks that no sample has been appended since the last Reset.
        /// </summary>
        private DateTime latestSampleTime;
        private double smoothingFactor;

        public DataRateCalculator()
            : this(DefaultInitialSmoothingFactor, DefaultLowestSmoothingFactor)
        {
        }

        public DataRateCalculator(double initialSmoothingFactor, double lowestSmoothingFactor)
        {
            Parameter.Requires(initialSmoothingFactor >= 0);
            Parameter.Requires(lowestSmoothingFactor >= 0);
            Parameter.Requires(initialSmoothingFactor <= 1);
            Parameter.Requires(lowestSmoothingFactor <= 1);
        
            this.initialSmoothingFactor = initialSmoothingFactor;
            this.lowestSmoothingFactor = lowestSmoothingFactor;
            this.Reset();
        }

        public double CurrentDataRate
        {
            get
            {
                // The seconds estimate stays zero until two samples have been appended, so the
                // rate reads 0 rather than dividing by zero.
                if (this.currentSecondsPerSample != 0)
                {
                    return this.currentBytesPerSample / this.currentSecondsPerSample;
                }

                return 0;
            }
        }

        public void Append(DateTime timestamp, int sizeInBytes)
        {
            // The first sample only records its timestamp, because one sample gives no interval.
            // The second sample takes the raw interval as the seconds estimate, and its bytes
            // estimate blends against zero. With the default factor, already lowered to 0.29 by
            // the first Append, a 1000-byte sample gives 290 bytes.
            if (this.latestSampleTime == DateTime.MinValue)
            {
                this.currentBytesPerSample = 0;
            }
            else if (this.currentSecondsPerSample == 0)
            {
                this.currentSecondsPerSample = this.GetSecondsSinceLastSample(timestamp);
                this.currentBytesPerSample = this.CalculateCurrentDataPerSample(sizeInBytes);
            }
            else
            {
                // Example with factor 0.3: a previous average of 0.04 s and a new interval of 0.05
                // s give 0.3*0.05 + 0.7*0.04 = 0.043 s. A previous 800 bytes and a new 1000-byte
                // sample give 860 bytes, so the rate becomes 860 / 0.043 = 20000 bytes per second.
                var secondsPerSample = this.GetSecondsSinceLastSample(timestamp);
                this.currentSecondsPerSample = this.CalculateCurrentSecondsPerSample(secondsPerSample);
                this.currentBytesPerSample = this.CalculateCurrentDataPerSample(sizeInBytes);
            }

            this.latestSampleTime = timestamp;

            this.DecreaseSmoothingFactor();
        }

        /// <summary>
        /// Follows the same branches as Append but works on local values, so the stored estimates,
        /// timestamp and smoothing factor stay unchanged.
        /// </summary>
        public double EvaluateAppend(DateTime timestamp, int sizeInBytes)
        {
            var dataRate = 0.0;

            if (this.latestSampleTime == DateTime.MinValue)
            {
                dataRate = 0;
            }
            else if (this.currentSecondsPerSample == 0)
            {
                var secondsPerSample = this.GetSecondsSinceLastSample(timestamp);
                var dataPerSample = this.CalculateCurrentDataPerSample(sizeInBytes);
                dataRate = dataPerSample / secondsPerSample;
            }
            else
            {
                var secondsPerSample = this.GetSecondsSinceLastSample(timestamp);
                var currentSecondsPerSample = this.CalculateCurrentSecondsPerSample(secondsPerSample);
                var dataPerSample = this.CalculateCurrentDataPerSample(sizeInBytes);
                dataRate = dataPerSample / currentSecondsPerSample;
            }

            return dataRate;
        }

        public void Reset()
        {
            this.smoothingFactor = this.initialSmoothingFactor;
            this.currentSecondsPerSample = 0;
            this.currentBytesPerSample = 0;
            this.latestSampleTime = DateTime.MinValue;
        }

        private void DecreaseSmoothingFactor()
        {
            if (this.smoothingFactor > this.lowestSmoothingFactor)
            {
                this.smoothingFactor -= SmoothingFactorDecreaseStep;
            }
        }

        private double CalculateCurrentSecondsPerSample(double secondsSinceLastSample)
        {
            return (this.smoothingFactor * secondsSinceLastSample) + ((1.0 - this.smoothingFactor) * this.currentSecondsPerSample);
        }

        private double GetSecondsSinceLastSample(DateTime sampleTime)
        {
            return (sampleTime - this.latestSampleTime).TotalSeconds;
        }

        private double CalculateCurrentDataPerSample(int size)
        {
            return (this.smoothingFactor * size) + ((1.0 - this.smoothingFactor) * this.currentBytesPerSample);
        }
    }
}
