/*
 * Immutable stream profile. Its values are set once in the constructor, and With builds a modified
 * copy rather than changing the instance.
 */
using System;
using System.Collections.Specialized;
using CameraCompanion.Media.StreamProfiles.Resolutions;

using Telvonex.Core;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Media.StreamProfiles
{
    public class StreamProfile
    {
        public const int MaxFrameRate = 0;

        public StreamProfile(
            string name,
            string description,
            int frameRate,
            Resolution videoResolution,
            string videoEncoding,
            ZipStreamSettings zipStreamSettings,
            AudioSetting audioSetting,
            int? gopLength = null,
            NameValueCollection additionalParameters = null)
        {
            Parameter.RequiresNotNull(name, nameof(name));
            Parameter.RequiresNotNull(description, nameof(description));

            Name = name;
            Description = description;
            FrameRate = frameRate;
            VideoResolution = videoResolution;
            VideoEncoding = videoEncoding;
            ZipStreamSettings = zipStreamSettings;
            AudioSetting = audioSetting;
            GopLength = gopLength;
            // A null collection is replaced by an empty one, so AdditionalParameters is never
            // null. Copies made by With pass this same instance on.
            AdditionalParameters = additionalParameters ?? new NameValueCollection();
        }

        public string Name { get; }

        public string Description { get; }

        public int FrameRate { get; }

        public Resolution VideoResolution { get; }

        public string VideoEncoding { get; }

        public ZipStreamSettings ZipStreamSettings { get; }

        public AudioSetting AudioSetting { get; }

        public int? GopLength { get; }

        public NameValueCollection AdditionalParameters { get; }

        /// <summary>
        /// Only name and description appear in the text, formatted with the invariant culture.
        /// </summary>
        public override string ToString() =>
            FormattableString.Invariant($"{Name}, {Description}");


        /// <summary>
        /// Each argument is resolved against the current value through Or; additional parameters
        /// cannot be changed here.
        /// </summary>
        public StreamProfile With(
            With<string> name = default,
            With<string> description = default,
            With<int> frameRate = default,
            With<Resolution> resolution = default,
            With<string> videoEncoding = default,
            With<int?> gopLength = default, 
            With<AudioSetting> audioSetting = default,
            With<ZipStreamSettings> zipStreamSettings = default)
        {
            var newName = name.Or(Name);
            var newDescription = description.Or(Description);
            var newFrameRate = frameRate.Or(FrameRate);
            var newResolution = resolution.Or(VideoResolution);
            var newVideoEncoding = videoEncoding.Or(VideoEncoding);
            var newZipStreamSettings = zipStreamSettings.Or(ZipStreamSettings);
            var newAudioSetting = audioSetting.Or(AudioSetting);

            // The GOP length is recomputed from the resulting frame rate only when this profile
            // already had one. For example, a profile with GopLength null and a new frame rate
            // still ends up with null unless a gopLength argument is given, which always takes
            // precedence.
            int? newGopLength = GopLength == null ? (int?)null : VideoKeyFrameIntervalCalculator.GetVideoKeyFrameInterval(frameRate.Or(FrameRate));
            return new StreamProfile(
                newName, 
                newDescription, 
                newFrameRate, 
                newResolution, 
                newVideoEncoding, 
                newZipStreamSettings,
                newAudioSetting,
                gopLength.Or(newGopLength), 
                AdditionalParameters);
        }
    }
}
