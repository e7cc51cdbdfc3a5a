/*
 * Sends application telemetry through a static facade over one ITelemetryInstance. The instance is
 * captured when the constructor runs. Until then, IsInitialized is false and every static method
 * returns without sending. The constructor also gathers a system-information snapshot once.
 * ProgramStart and exception reports reuse that snapshot, and ProgramStart adds the theme to it.
 * ProgramStart must precede ProgramExit, because the session start time it records is what lets
 * ProgramExit compute the session duration and flush.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Telemetry;
using Common.Localization;

namespace Common.Telemetry;

[SingleInstance]
public class Track
{
    /// <summary>
    /// Static, so all static methods share whatever instance the most recent constructor call
    /// supplied.
    /// </summary>
    private static ITelemetryInstance? telemetryInstance;
    /// <summary>
    /// Null until ProgramStart succeeds. It guards against a second ProgramStart and lets
    /// ProgramExit run only after a start.
    /// </summary>
    private static DateTime? sessionStartTime;

    /// <summary>
    /// Built once in the constructor and reused by ProgramStart, FatalException and
    /// NonfatalException. Those methods send copies obtained from GetDictionary.
    /// </summary>
    private static TrackData systemData;
    /// <summary>
    /// Chooses between the InitialProgramStart and ProgramStart labels. It only matters if set
    /// before ProgramStart runs.
    /// </summary>
    private static bool isInitialProgramStart;

    public Track(
        ITelemetryInstance telemetryInstance,
        ITelemetryConfiguration telemetryConfiguration,
        ISystemInformationService systemInformationService,
        ILanguageService languageService)
    {
        Track.telemetryInstance = telemetryInstance;
        // Each Add call uses a distinct key, so the chain cannot hit a duplicate-key exception.
        systemData = TrackData.Create()
            .AddCpu(systemInformationService.GetCpu())
            .AddGpu(systemInformationService.GetGpu())
            .AddGpuDriverVersion(systemInformationService.GetGpuDriverVersion())
            .AddHighestScreenResolution(systemInformationService.GetHighestResolution())
            .AddInstalledMemory(systemInformationService.GetRamSizeGB())
            .AddNumberOfScreens(systemInformationService.GetNumberOfScreens())
            .AddSystemArchitectureType(systemInformationService.GetSystemType())
            .AddOperatingSystemLanguage(systemInformationService.GetOperatingSystemLanguage())
            .AddWindowsFirewallEnabled(systemInformationService.IsWindowsFirewallEnabled())
            .AddApplicationLanguage(languageService.GetSelectedLanguageEnglish())
            .AddAntivirusProducts(systemInformationService.GetAntivirusProducts())
            .AddFirewallProducts(systemInformationService.GetFirewallProducts())
            .AddDotNetVersion(systemInformationService.GetDotNetVersion());

        // Telemetry is disabled on the instance rather than left unstored, so IsInitialized is
        // still true. The static methods keep calling the instance, and suppressing the output is
        // left to it.
        if (!telemetryConfiguration.SendTelemetry)
        {
            telemetryInstance?.Disable(true);
        }
    }

    public static bool IsInitialized => telemetryInstance != null;

    public static void SetInitialProgramStartFlag()
    {
        isInitialProgramStart = true;
    }

    public static void ProgramStart(string theme)
    {
        // Returns silently, without the warning the other methods log. This also guarantees
        // AddUsedTheme runs at most once, which matters because a second Theme key would throw.
        if ((sessionStartTime.HasValue) || (!IsInitialized))
        {
            return;
        }

        systemData.AddUsedTheme(theme);
        sessionStartTime = DateTime.Now;
        // The null-forgiving operator is backed by the IsInitialized check above.
        telemetryInstance!.Event(
            TelemetryCategory.System.ToInvariantString(),
            TelemetryLabelStringConverter.GetString(isInitialProgramStart ? TelemetryLabel.InitialProgramStart : TelemetryLabel.ProgramStart),
            systemData.GetDictionary());
    }

    public static void ProgramExit()
    {
        if ((!sessionStartTime.HasValue) || (!IsInitialized))
        {
            return;
        }

        // Local times are subtracted for the duration, then converted to UTC only for the reported
        // start and end strings.
        var sessionStopTime = DateTime.Now;

        var sessionDuration = sessionStopTime.Subtract(sessionStartTime.Value);
        // This local shadows the static systemData field, so the exit event carries only the three
        // session entries and no system information.
        var systemData = TrackData.Create()
            .AddSessionStarted(sessionStartTime.Value.ToUniversalTime().ToString(CultureInfo.InvariantCulture))
            .AddSessionEnded(sessionStopTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture))
            .AddSessionDurationMinutes(Math.Round(sessionDuration.TotalMinutes).ToString(CultureInfo.InvariantCulture))
            .GetDictionary();
        telemetryInstance!.Event(TelemetryCategory.System.ToInvariantString(), TelemetryLabelStringConverter.GetString(TelemetryLabel.ProgramExit), systemData);
        // Flushes so that queued events, including this exit event, get a chance to be sent before
        // the process ends.
        FlushWithTimeout();
    }

    public static void FatalException(Exception exception)
    {
        Parameter.RequiresNotNull(exception);

        if (!IsInitialized)
        {
            Log.Warn("Call to Track before initialization");
            return;
        }

        // Sends the exception with the flag set to true, together with the system snapshot.
        // ProgramExit then records the session end only if ProgramStart ran.
        telemetryInstance!.Exception(TelemetryCategory.Exception.ToInvariantString(), exception, true, systemData.GetDictionary());
        ProgramExit();
    }

    public static void NonfatalException(Exception exception, TrackData trackData)
    {
        Parameter.RequiresNotNull(exception);
        Parameter.RequiresNotNull(trackData);

        if (!IsInitialized)
        {
            Log.Warn("Call to Track before initialization");
            return;
        }

        // GetDictionary returns a fresh copy, so merging here never alters the shared snapshot.
        var dataDictionary = systemData.GetDictionary();
        var additionalDataDictionary = trackData.GetDictionary();

        foreach (var pair in additionalDataDictionary)
        {
            // Dictionary.Add throws ArgumentException if trackData reuses a key already in the
            // system snapshot, such as "CPU".
            dataDictionary.Add(pair.Key, pair.Value);
        }

        telemetryInstance!.Exception(TelemetryCategory.Exception.ToInvariantString(), exception, false, dataDictionary);
    }

    /// <summary>
    /// CallerMemberName fills methodName with the caller's member name unless the caller passes one
    /// explicitly.
    /// </summary>
    public static void FollowUpEvent(string text, AnonymousId? deviceId = null, [CallerMemberName] string? methodName = null, TelemetryLabel label = TelemetryLabel.FollowUp)
    {
        Parameter.RequiresNotNullOrWhiteSpace(text);
        Parameter.RequiresNotNullOrWhiteSpace(methodName);

        if (!IsInitialized)
        {
            Log.Warn("Call to Track before initialization");
            return;
        }

        // deviceId is optional, so the "deviceId" entry can hold null.
        var data = new Dictionary<string, string?> { { "text", text }, { "methodName", methodName }, { "deviceId", deviceId?.Value } };
        // The label goes through ToInvariantString, not TelemetryLabelStringConverter, so its text
        // can differ from the Event overload's label for the same enum value.
        telemetryInstance!.Event(TelemetryCategory.FollowUp.ToInvariantString(), label.ToInvariantString(), data);
    }

    public static void Event(TelemetryCategory category, TelemetryLabel label, TrackData? trackData = null)
    {
        if (!IsInitialized)
        {
            Log.Warn("Call to Track before initialization");
            return;
        }

        // A null trackData sends a null property dictionary rather than an empty one.
        telemetryInstance!.Event(category.ToInvariantString(), TelemetryLabelStringConverter.GetString(label), trackData?.GetDictionary());
    }

    public static void Event(TelemetryCategory category, string label, Dictionary<string, string?> properties)
    {
        if (!IsInitialized)
        {
            Log.Warn("Call to Track before initialization");
            return;
        }

        // The label string and the property dictionary are passed through unchanged, with no
        // lookup or copy.
        telemetryInstance!.Event(category.ToInvariantString(), label, properties);
    }

    private static void FlushWithTimeout()
    {
        var maxFlushTime = TimeSpan.FromSeconds(2);

        // Runs Flush on the thread pool and waits at most 2 seconds. On timeout, Wait returns
        // false and the flush keeps running in the background. If Flush throws before the timeout,
        // Wait rethrows it wrapped in an AggregateException.
        var flushTimedOut = !Task.Run(
            () =>
            {
                Log.Info("Flush started.");
                telemetryInstance!.Flush();
                Log.Info("Flush completed.");
            }).Wait(maxFlushTime);

        if (flushTimedOut)
        {
            Log.Warn("Flush timed out.");
        }
    }
}
