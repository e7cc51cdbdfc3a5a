/*
 * Copies a ClockDriftSettings with the same compensation threshold, tolerance and smoothing
 * factor, but with maxDrift set to TimeSpan.MaxValue, which no drift can exceed.
 */
using System;
using Telvonex.MediaStreaming.RtspClient;

namespace CameraCompanion.Common.MediaStreamingExtensions
{
    public static class ClockDriftSettingsExtensions
    {
        public static ClockDriftSettings WithoutDriftValidation(this ClockDriftSettings clockDriftSettings)
        {
            return new ClockDriftSettings(
                clockDriftSettings.CompensationThreshold,
                clockDriftSettings.Tolerance,
                clockDriftSettings.SmoothingFactor,
                maxDrift: TimeSpan.MaxValue);
        }
    }
}
