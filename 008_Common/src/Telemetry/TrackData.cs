/*
 * Builds a key/value property bag for telemetry events through chained Add methods, each returning
 * the same instance. Named methods store under fixed human-readable keys, and generic Add
 * overloads convert values to strings. Every insertion uses Dictionary.Add, so a key can be set
 * only once per instance; setting it again throws ArgumentException. GetDictionary hands out a
 * copy, so Track can extend the result without touching the original.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace Common.Telemetry;

[Serializable]
public class TrackData
{
    /// <summary>
    /// Placeholder stored by the generic Add overloads when given a null string, int? or long?.
    /// </summary>
    public const string Unavailable = "Unavailable";
    private const string SystemArchitectureType = "System architecture type";
    private const string OperatingSystemLanguage = "Operating system language";
    private const string InstalledMemoryGB = "Installed memory (GB)";
    private const string Cpu = "CPU";
    private const string Gpu = "GPU";
    private const string GpuDriverVersion = "Gpu driver version";
    private const string NumberOfScreens = "Number of screens";
    private const string HighestScreenResolution = "Highest screen resolution";
    private const string ApplicationLanguage = "Application language";
    private const string SessionStartedUtc = "Session started (UTC)";
    private const string SessionEndedUtc = "Session ended (UTC)";
    private const string SessionDurationMinutes = "Session duration (min)";
    private const string WindowsFirewall = "Windows firewall";
    private const string FirewallProducts = "Firewall products";
    private const string DotNetVersion = ".NET Framework version";
    private const string DotNetRelease = ".NET Framework release";
    private const string AntivirusProducts = "Antivirus products";
    private const string Name = "Name";
    private const string Theme = "Theme";
    private const string ElapsedTime = "Elapsed time";
    private const string StreamType = "Stream type";

    /// <summary>
    /// JsonProperty lets Newtonsoft.Json serialize this private field.
    /// </summary>
    [JsonProperty]
    private readonly Dictionary<string, string?> data = new Dictionary<string, string?>();

    public static TrackData Create()
    {
        return new TrackData();
    }

    public TrackData AddSystemArchitectureType(string systemArchitectureType)
    {
        data.Add(SystemArchitectureType, systemArchitectureType);
        return this;
    }

    public TrackData AddOperatingSystemLanguage(string operatingSystemLanguage)
    {
        data.Add(OperatingSystemLanguage, operatingSystemLanguage);
        return this;
    }

    public TrackData AddInstalledMemory(int installedMemory)
    {
        // Only whole gigabytes are stored, because the parameter is an int.
        data.Add(InstalledMemoryGB, installedMemory.ToInvariantString());
        return this;
    }

    public TrackData AddCpu(string cpu)
    {
        data.Add(Cpu, cpu);
        return this;
    }

    public TrackData AddGpu(string gpu)
    {
        data.Add(Gpu, gpu);
        return this;
    }

    public TrackData AddGpuDriverVersion(string gpuDriverVersion)
    {
        data.Add(GpuDriverVersion, gpuDriverVersion);
        return this;
    }

    public TrackData AddNumberOfScreens(int numberOfScreens)
    {
        data.Add(NumberOfScreens, numberOfScreens.ToInvariantString());
        return this;
    }

    public TrackData AddHighestScreenResolution(string highestScreenResolution)
    {
        data.Add(HighestScreenResolution, highestScreenResolution);
        return this;
    }

    public TrackData AddApplicationLanguage(string applicationLanguage)
    {
        data.Add(ApplicationLanguage, applicationLanguage);
        return this;
    }

    public TrackData AddSessionStarted(string sessionStarted)
    {
        data.Add(SessionStartedUtc, sessionStarted);
        return this;
    }

    public TrackData AddSessionEnded(string sessionEnded)
    {
        data.Add(SessionEndedUtc, sessionEnded);
        return this;
    }

    public TrackData AddSessionDurationMinutes(string sessionDurationMinutes)
    {
        data.Add(SessionDurationMinutes, sessionDurationMinutes);
        return this;
    }

    public TrackData AddWindowsFirewallEnabled(bool enabled)
    {
        // Stores the text "enabled" or "disabled" rather than a boolean string.
        data.Add(WindowsFirewall, enabled ? "enabled" : "disabled");
        return this;
    }

    public TrackData AddAntivirusProducts(string products)
    {
        data.Add(AntivirusProducts, products);
        return this;
    }

    public TrackData AddFirewallProducts(string products)
    {
        data.Add(FirewallProducts, products);
        return this;
    }

    public TrackData AddDotNetVersion(DotNetVersion? dotNetVersion)
    {
        // Unlike the generic Add, a null dotNetVersion stores null for both keys, not Unavailable.
        data.Add(DotNetRelease, dotNetVersion?.Release);
        data.Add(DotNetVersion, dotNetVersion?.Version);
        return this;
    }

    public TrackData AddName(string name)
    {
        data.Add(Name, name);
        return this;
    }

    public TrackData AddUsedTheme(string theme)
    {
        data.Add(Theme, theme);
        return this;
    }

    public TrackData AddTimerSeconds(TimeSpan elapsedTime, int decimals = 1)
    {
        // Rounds twice: first to the given decimals, then Add(string, double) rounds to 2. For
        // example, 1234 ms gives TotalSeconds 1.234, which becomes 1.2 and stays 1.2. Any decimals
        // above 2 is cut back to 2.
        return Add(ElapsedTime, Math.Round(elapsedTime.TotalSeconds, decimals));
    }

    public TrackData AddTimerMilliseconds(TimeSpan elapsedTime, int decimals = 0)
    {
        // Shares the "Elapsed time" key with AddTimerSeconds, so an instance can hold only one of
        // the two timers.
        return Add(ElapsedTime, Math.Round(elapsedTime.TotalMilliseconds, decimals));
    }

    public TrackData AddStreamType(string streamType)
    {
        data.Add(StreamType, streamType);
        return this;
    }

    public TrackData Add(string key, string? value)
    {
        // Substitutes Unavailable so the stored value is never null; the named Add* methods do not
        // substitute.
        if (value == null)
        {
            data.Add(key, Unavailable);
            return this;
        }

        data.Add(key, value);
        return this;
    }

    public TrackData Add(string key, uint value)
    {
        data.Add(key, value.ToInvariantString());
        return this;
    }

    public TrackData Add(string key, long? value)
    {
        // Stores Unavailable when there is no value, otherwise the value's invariant string.
        data.Add(key, value.HasValue ? value?.ToInvariantString() : Unavailable);
        return this;
    }

    public TrackData Add(string key, int value)
    {
        data.Add(key, value.ToInvariantString());
        return this;
    }

    public TrackData Add(string key, int? value)
    {
        if (value == null)
        {
            data.Add(key, Unavailable);
            return this;
        }

        data.Add(key, value.ToInvariantString());
        return this;
    }

    public TrackData Add(string key, bool value)
    {
        // bool.ToString gives "True" or "False" before FormatInvariant is applied.
        data.Add(key, value.ToString(CultureInfo.InvariantCulture).FormatInvariant());
        return this;
    }

    public TrackData Add(string key, double value)
    {
        // Every double is stored at two decimal places; for example, 3.14159 is stored as 3.14.
        value = Math.Round(value, 2);
        data.Add(key, value.ToInvariantString());
        return this;
    }

    public TrackData Append(TrackData trackData)
    {
        // Copies the other bag's entries in. A shared key throws partway through, leaving the
        // entries copied so far in place.
        foreach (var pair in trackData.GetDictionary())
        {
            data.Add(pair.Key, pair.Value);
        }

        return this;
    }

    internal Dictionary<string, string?> GetDictionary()
    {
        // Returns a new dictionary each time, so callers can add to it without changing this
        // instance.
        var dictionaryData = new Dictionary<string, string?>();
        foreach (var pair in data)
        {
            dictionaryData.Add(pair.Key, pair.Value);
        }

        return dictionaryData;
    }
}
