/*
 * Turns a StreamProfile into request data for managing stream profiles on a device.
 * BuildStreamProfileParameters encodes the settings as one &-joined key=value string, and the add,
 * update and convert methods each embed that string. The add request writes to the fixed S group,
 * while the update request addresses an existing profile through an index built into dotted
 * parameter names.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions.Collections;
using Telvonex.Vapix.StreamProfiles;
using Common;
using Telvonex.Vapix.Parameters.Properties;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal class StreamProfileRequestBuilder : IStreamProfileRequestBuilder
    {
        private const string AppearanceResolutionParameter = "Image.*.Appearance.Resolution";
        
        public NameValueCollection MakeAddStreamProfileRequest(StreamProfile profile)
        {
            var parameterValue = BuildStreamProfileParameters(profile);
            return new NameValueCollection
            {
                { "StreamProfile.S.Name", profile.Name },
                { "StreamProfile.S.Description", profile.Description },
                { "StreamProfile.S.Parameters", parameterValue }
            };
        }

        /// <summary>
        /// Asks for the whole StreamProfile group in the same query as the sensor aspect ratio,
        /// image resolution and format, and system values; the Appearance entry has * where a
        /// channel number would be.
        /// </summary>
        public IList<string> MakeListStreamProfileParametersRequest()
        {
            return new[] {
                "StreamProfile", 
                "ImageSource.I0.Sensor.AspectRatio", 
                AppearanceResolutionParameter,
                Image.Format,
                Telvonex.Vapix.Parameters.Properties.System.Soc,
                Telvonex.Vapix.Parameters.Properties.System.HardwareID
                };
        }

        /// <summary>
        /// The index sits between StreamProfile and each field, so an index of 2 yields
        /// StreamProfile.2.Name, StreamProfile.2.Description and StreamProfile.2.Parameters.
        /// </summary>
        public NameValueCollection MakeUpdateStreamProfileRequest(SerialNumber serialNumber, string index,
            StreamProfile profile)
        {
            var parameterValue = BuildStreamProfileParameters(profile);
            var name = ParameterComposer("StreamProfile", index, "Name");
            var description = ParameterComposer("StreamProfile", index, "Description");
            var parameters = ParameterComposer("StreamProfile", index, "Parameters");

            return new NameValueCollection
            {
                { name, profile.Name },
                { description, profile.Description },
                { parameters, parameterValue }
            };
        }

        /// <summary>
        /// Throws on a null profile, then carries the name, the description and the encoded
        /// parameter string into the library's own StreamProfile type.
        /// </summary>
        public Telvonex.Vapix.StreamProfiles.StreamProfile ConvertStreamProfile(StreamProfile streamProfile)
        {
            streamProfile.RequiresNotNull(nameof(streamProfile));
            var paramValue = BuildStreamProfileParameters(streamProfile);

            return new Telvonex.Vapix.StreamProfiles.StreamProfile(streamProfile.Name, streamProfile.Description, paramValue);
        }

        public string BuildStreamProfileParameters(StreamProfile profile)
        {
            profile.RequiresNotNull(nameof(profile));

            // These three keys are always written; the optional keys below are added only when
            // their settings are present.
            var fields = new Dictionary<string, object>
            {
                {"videocodec", profile.VideoEncoding},
                {"resolution", profile.VideoResolution},
                {"fps", profile.FrameRate},
            };
            // All five zipstream keys come from one settings object, so they are written together
            // or not at all.
            if (profile.ZipStreamSettings != null)
            {
                fields.Add("videozstrength", profile.ZipStreamSettings.Strength);
                fields.Add("videozgopmode", profile.ZipStreamSettings.GopMode);
                fields.Add("videozmaxgoplength", profile.ZipStreamSettings.MaxGopLength);
                fields.Add("videozfpsmode", profile.ZipStreamSettings.FpsMode);
                fields.Add("videoframeskipmode", profile.ZipStreamSettings.FrameSkipMode);
            }

            if (profile.GopLength != null)
            {
                fields.Add("videokeyframeinterval", profile.GopLength);
            }

            // Missing leaves the audio key out, Enabled writes 1 and any other value writes 0.
            if (profile.AudioSetting != AudioSetting.Missing)
            {
                fields.Add("audio", profile.AudioSetting == AudioSetting.Enabled ? "1" : "0");
            }

            // Dictionary.Add throws ArgumentException if an additional parameter repeats a key
            // that is already present, such as fps.
            foreach (var key in profile.AdditionalParameters)
            {
                fields.Add(key.ToString(), profile.AdditionalParameters[key.ToString()]);
            }

            // Each value is written in its default string form, so a frame rate of 30 becomes
            // fps=30, and the pairs are separated by &.
            return string.Join('&'.ToString(), fields.Select(kvp => $"{kvp.Key}={kvp.Value}"));
        }

        /// <summary>
        /// Joins the three parts with dots, e.g. (StreamProfile, 2, Name) gives
        /// StreamProfile.2.Name.
        /// </summary>
        private static string ParameterComposer(string parentGroup, string group, string parameter)
        {
            var parameterString = new System.Text.StringBuilder();
            parameterString.Append(parentGroup);
            parameterString.Append(".");
            parameterString.Append(group);
            parameterString.Append(".");
            parameterString.Append(parameter);

            return parameterString.ToString();
        }
    }
}
