// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.RtspClient): the settings of an RTSP session.
using System;

namespace Telvonex.MediaStreaming.RtspClient
{
    public class ClockDriftSettings
    {
        public static readonly ClockDriftSettings Inactive = new ClockDriftSettings(TimeSpan.Zero, TimeSpan.Zero, 0, TimeSpan.Zero);

        public ClockDriftSettings(TimeSpan compensationThreshold, TimeSpan tolerance, double smoothingFactor, TimeSpan maxDrift)
        {
            this.CompensationThreshold = compensationThreshold;
            this.Tolerance = tolerance;
            this.SmoothingFactor = smoothingFactor;
            this.MaxDrift = maxDrift;
        }

        public TimeSpan CompensationThreshold { get; }

        public TimeSpan Tolerance { get; }

        public double SmoothingFactor { get; }

        public TimeSpan MaxDrift { get; }
    }

    public class RtspClientSessionParameters
    {
        public RtspClientSessionParameters(Uri sessionUri, string userAgent, bool allowBasicAuthentication = false)
        {
            this.SessionUri = sessionUri;
            this.UserAgent = userAgent;
            this.AllowBasicAuthentication = allowBasicAuthentication;
        }

        public Uri SessionUri { get; }

        public string UserAgent { get; }

        public bool AllowBasicAuthentication { get; }
    }
}
