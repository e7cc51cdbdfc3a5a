/*
 * Builds the default high- and low-quality stream profiles for one device serial number and video
 * source index, and recognizes those profiles again by name. The content of each profile is copied
 * from one of the two injected settings. Its name is always "ACC_<High|Low>_<serial>_<index>".
 * GetStreamProfileQuality reverses the naming by checking the prefix. IsProfileFor turns the two
 * names into a predicate that matches a profile by name. Setting values are read on every call and
 * are not cached here.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using Common;
using Common.Settings;
using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal sealed class DefaultStreamProfileService : IDefaultStreamProfileService
    {
        private readonly IDefaultStreamProfileHighQualitySetting defaultHighQualitySetting;
        private readonly IDefaultStreamProfileLowQualitySetting defaultLowQualitySetting;

        public DefaultStreamProfileService(IDefaultStreamProfileHighQualitySetting defaultHighQualitySetting, IDefaultStreamProfileLowQualitySetting defaultLowQualitySetting)
        {
            this.defaultHighQualitySetting = defaultHighQualitySetting;
            this.defaultLowQualitySetting = defaultLowQualitySetting;
        }

        /// <summary>
        /// Every name built by GetStreamProfileName for high quality starts with this text, which
        /// lets GetStreamProfileQuality map a name back to its quality. "ACC_High" and "ACC_Low"
        /// are not prefixes of each other, so a name can match at most one of them.
        /// </summary>
        public string DefaultHighProfileNamePrefix => string.Format(CultureInfo.InvariantCulture, "ACC_{0}", "High");
        public string DefaultLowProfileNamePrefix => string.Format(CultureInfo.InvariantCulture, "ACC_{0}", "Low");
        /// <summary>
        /// Reads the setting's Value on each access, so the result follows whatever the setting
        /// holds at that moment.
        /// </summary>
        public int DefaultHighStreamProfileFrameRate => defaultHighQualitySetting.Value.FrameRate;
        public int DefaultLowStreamProfileFrameRate => defaultLowQualitySetting.Value.FrameRate;

        /// <summary>
        /// Both expected names are built once, when the predicate is created. A profile then
        /// matches if its Name equals either one exactly, compared ordinally. For a serial whose
        /// text is ABC and index 1, only "ACC_High_ABC_1" and "ACC_Low_ABC_1" match.
        /// </summary>
        public Func<StreamProfile, bool> IsProfileFor(SerialNumber serialNumber, uint videoSourceIndex)
        {
            var isHigh = IsHighProfile(serialNumber, videoSourceIndex);
            var isLow = IsLowProfile(serialNumber, videoSourceIndex);

            // ReSharper disable once ImplicitlyCapturedClosure
            return profile => isHigh.Invoke(profile) || isLow.Invoke(profile);
        }

        /// <summary>
        /// Only this entry point checks the serial number. The quality-specific methods below build
        /// a profile without that check. Unlike GetDefaultProfileName, an Unknown quality throws
        /// here instead of falling back to Low.
        /// </summary>
        public StreamProfile GetDefaultStreamProfile(StreamProfileQuality quality, SerialNumber serialNumber, uint videoSourceIndex)
        {
            RequiresNotNullOrWhiteSpace((string)serialNumber);

            switch (quality)
            {
                case StreamProfileQuality.High:
                    return GetDefaultHighStreamProfile(serialNumber, videoSourceIndex);
                case StreamProfileQuality.Low:
                    return GetDefaultLowStreamProfile(serialNumber, videoSourceIndex);
                default:
                    throw new ArgumentOutOfRangeException(nameof(quality), quality, null);
            }
        }

        /// <summary>
        /// The content comes from the high-quality setting and the name from
        /// GetDefaultHighProfileName, so the result always matches IsProfileFor for the same serial
        /// and index.
        /// </summary>
        public StreamProfile GetDefaultHighStreamProfile(SerialNumber serialNumber, uint videoSourceIndex)
        {
            return GetDefaultStreamProfile(defaultHighQualitySetting, GetDefaultHighProfileName(serialNumber, videoSourceIndex));
        }

        public StreamProfile GetDefaultLowStreamProfile(SerialNumber serialNumber, uint videoSourceIndex)
        {
            return GetDefaultStreamProfile(defaultLowQualitySetting, GetDefaultLowProfileName(serialNumber, videoSourceIndex));
        }

        /// <summary>
        /// The prefix match is ordinal, so it is case-sensitive: "acc_high_X_0" gives Unknown. Only
        /// the prefix is checked, so any name starting with "ACC_High" counts as High, including
        /// one without a serial or index. Null, empty or whitespace names give Unknown.
        /// </summary>
        public StreamProfileQuality GetStreamProfileQuality(string streamProfileName)
        {
            if (string.IsNullOrWhiteSpace(streamProfileName))
            {
                return StreamProfileQuality.Unknown;
            }

            if (streamProfileName.StartsWith(DefaultHighProfileNamePrefix, StringComparison.Ordinal))
            {
                return StreamProfileQuality.High;
            }

            if (streamProfileName.StartsWith(DefaultLowProfileNamePrefix, StringComparison.Ordinal))
            {
                return StreamProfileQuality.Low;
            }

            return StreamProfileQuality.Unknown;
        }

        public string GetDefaultHighProfileName(SerialNumber serialNumber, uint videoSourceIndex)
        {
            return GetDefaultProfileName(StreamProfileQuality.High, serialNumber, videoSourceIndex);
        }

        public string GetDefaultLowProfileName(SerialNumber serialNumber, uint videoSourceIndex)
        {
            return GetDefaultProfileName(StreamProfileQuality.Low, serialNumber, videoSourceIndex);
        }

        /// <summary>
        /// High produces the "High" name. Unknown and Low both produce the "Low" name. Any other
        /// enum value throws ArgumentOutOfRangeException.
        /// </summary>
        public string GetDefaultProfileName(StreamProfileQuality quality, SerialNumber serialNumber, uint videoSourceIndex)
        {
            switch (quality)
            {
                case StreamProfileQuality.High:
                    return GetStreamProfileName("High", serialNumber, videoSourceIndex);
                // Unknown deliberately shares the Low case, so asking for an unknown quality still
                // yields a valid low-profile name.
                case StreamProfileQuality.Unknown:
                case StreamProfileQuality.Low:
                    return GetStreamProfileName("Low", serialNumber, videoSourceIndex);
                default:
                    throw new ArgumentOutOfRangeException(nameof(quality), quality, null);
            }
        }

        /// <summary>
        /// The name is computed here, not inside the lambda, so each call of the predicate only
        /// does one string comparison.
        /// </summary>
        private Func<StreamProfile, bool> IsHighProfile(SerialNumber serialNumber, uint videoSourceIndex)
        {
            string name = GetDefaultHighProfileName(serialNumber, videoSourceIndex);

            return profile => profile.Name.Equals(name, StringComparison.Ordinal);
        }

        private Func<StreamProfile, bool> IsLowProfile(SerialNumber serialNumber, uint videoSourceIndex)
        {
            string name = GetDefaultLowProfileName(serialNumber, videoSourceIndex);

            return profile => profile.Name.Equals(name, StringComparison.Ordinal);
        }

        /// <summary>
        /// Invariant culture keeps the index digits independent of the current locale. For example,
        /// prefix "High" with index 2 formats as "ACC_High_&lt;serial&gt;_2".
        /// </summary>
        private static string GetStreamProfileName(string prefix, SerialNumber serialNumber, uint videoSourceIndex)
        {
            return string.Format(CultureInfo.InvariantCulture, "ACC_{0}_{1}_{2}", prefix, serialNumber, videoSourceIndex);
        }

        /// <summary>
        /// Parses the resolution with no definitions and an unknown video type. Only a literal
        /// WIDTHxHEIGHT string in the setting therefore yields a size; anything else becomes
        /// Resolution.Unknown (0x0). The zip stream settings are copied field by field into a new
        /// ZipStreamSettings, and audio is always disabled.
        /// </summary>
        private static StreamProfile GetDefaultStreamProfile(IReadSetting<DefaultStreamProfile> defaultStreamProfileSetting, string profileName)
        {
            var defaultStreamProfile = defaultStreamProfileSetting.Value;
            var zipStreamSettings = defaultStreamProfile.ZipStreamSettings;
            // The last two arguments are passed positionally as null and a new empty
            // NameValueCollection, so each profile gets its own collection.
            return new StreamProfile(name: profileName,
                                     description: defaultStreamProfile.Description,
                                     frameRate: defaultStreamProfile.FrameRate,
                                     videoResolution: VideoResolutionConverter.ParseResolution(resolution: defaultStreamProfile.VideoResolution,
                                                                                          nativeAspectRatio: new AspectRatio(),
                                                                                          resolutionDefinitions: null,
                                                                                          videoType: VideoResolutionConverter.VideoType.Unknown),
                                     videoEncoding: defaultStreamProfile.VideoEncoding,
                                     zipStreamSettings: new ZipStreamSettings(strength: zipStreamSettings.Strength,
                                                                              gopMode: zipStreamSettings.GopMode,
                                                                              maxGopLength: zipStreamSettings.MaxGopLength,
                                                                              fpsMode: zipStreamSettings.FpsMode,
                                                                              frameSkipMode: zipStreamSettings.FrameSkipMode),
                                     audioSetting: AudioSetting.Disabled,
                                     null,
                                     new NameValueCollection());
        }
    }
}
