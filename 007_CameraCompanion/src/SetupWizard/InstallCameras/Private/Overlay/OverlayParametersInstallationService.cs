/*
 * Turns on the date and clock text overlay for one video source of a camera, with formats taken
 * from this computer's current culture. The culture's short date pattern is converted into a
 * camera format built from %d, %m and %Y, and the short time pattern picks one of two time
 * formats; all six parameters go to the camera in one SetParametersAsync call.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Cameras;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.Overlay
{
    internal class OverlayParametersInstallationService : IOverlayParameterInstallationService
    {
        private const string DefaultDateFormat = "%Y-%m-%d";
        private readonly IParamClientWrapper paramClientWrapper;

        public OverlayParametersInstallationService(IParamClientWrapper paramClientWrapper)
        {
            this.paramClientWrapper = paramClientWrapper;
        }

        public async Task SetParametersAsync(Camera camera, uint videoSourceIndex, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);

            var systemDateFormatFromComputer = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            var systemTimeFormatFromComputer = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            Log.Info($"Read system date format from computer: {systemDateFormatFromComputer}");
            Log.Info($"Read system time format from computer: {systemTimeFormatFromComputer}");

            var parsedDateFormatForCamera = GetParsedDateFormat(systemDateFormatFromComputer);
            // Only the exact pattern "h:mm tt" selects "%r"; every other pattern, such as "HH:mm"
            // or "h:mm:ss tt", gets "%T".
            string systemTimeFormatForCamera = systemTimeFormatFromComputer == "h:mm tt" ? "%r" : "%T";

            // Convert.ToInt32 throws OverflowException for an index above int.MaxValue, and this
            // happens before the try below.
            var dateAndTimeOverlaysParameters = new NameValueCollection
            {
                {Image.OwnDateFormat, parsedDateFormatForCamera},
                {Image.OwnDateFormatEnabled, "yes"},
                {Image.I(Convert.ToInt32(videoSourceIndex)).Text.DateEnabled, "yes"},
                {Image.OwnTimeFormat, systemTimeFormatForCamera},
                {Image.OwnTimeFormatEnabled, "yes"},
                {Image.I(Convert.ToInt32(videoSourceIndex)).Text.ClockEnabled, "yes"}
            };

            try
            {
                Log.Info($"Setting date format on camera {camera} to {parsedDateFormatForCamera}" +
                         $"and time format to {systemTimeFormatForCamera}");
                await paramClientWrapper.SetParametersAsync(camera, dateAndTimeOverlaysParameters, ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Non-fatal failures are only logged; the method still completes normally.
                Log.Warn("Failed to set parameters for date and time overlay" +
                         $"on camera {camera.SerialNumber} with videoSourceIndex {videoSourceIndex}");
            }
        }

        private static string GetParsedDateFormat(string systemDateFormat)
        {
            // Each index is the first occurrence of that letter in either case, so only the order
            // of the first day, month and year letters matters, not how many there are.
            int dayIndex = systemDateFormat.IndexOfAny(new[] { 'd', 'D' });
            int monthIndex = systemDateFormat.IndexOfAny(new[] { 'm', 'M' });
            int yearIndex = systemDateFormat.IndexOfAny(new[] { 'y', 'Y' });
            int separatorIndex = systemDateFormat.IndexOfAny(new[] { '.', '-', '/', ' ' });


            // A pattern with none of '.', '-', '/' or space falls back to DefaultDateFormat.
            if (separatorIndex == -1)
            {
                Log.Error($"Date format has an unexpected separator. {systemDateFormat}");
                return DefaultDateFormat;
            }

            var pairs = new[]
            {
                (dayIndex, "%d"),
                (monthIndex, "%m"),
                (yearIndex, "%Y"),
            };

            // Only the first separator found is used between all three parts.
            var separator = systemDateFormat[separatorIndex].ToString();

            bool containsDefaultIndex = pairs.Any(pair => pair.Item1 < 0);
            // Example: "dd.MM.yyyy" gives day 0, month 3, year 6 and separator '.', so sorting by
            // index yields "%d.%m.%Y"; "M/d/yyyy" yields "%m/%d/%Y".
            if (!containsDefaultIndex)
            {
                return string.Join(separator,
                    pairs.OrderBy(pair => pair.Item1)
                        .Select(pair => pair.Item2)
                );
            }

            // Reached when day, month or year is missing from the pattern.
            return DefaultDateFormat;
        }
    }
}
