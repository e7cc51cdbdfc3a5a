/*
 * Turns a camera's stream-profile parameters into ParamStreamProfile objects. Both entry points
 * reduce their input to a NameValueCollection of video settings for CreateStreamProfile. That
 * method pulls out each known key with a get-and-remove helper, so any keys left over travel on as
 * the profile's extra parameters. GetStreamProfile parses a VAPIX profile's query string.
 * TryGetStreamProfile first finds the profile's id in a flat parameter list, then unpacks that
 * profile's grouped Parameters value.
 */
using Telvonex.Vapix;
using Telvonex.Vapix.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using Telvonex.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using VapixStreamProfile = Telvonex.Vapix.StreamProfiles.StreamProfile;

namespace CameraCompanion.Media.StreamProfiles.Private {
    internal static class StreamProfileParameterParser {

        /// <summary>
        /// Uses the VAPIX profile's name as both name and id, and parses its Parameters string as a
        /// URL query string.
        /// </summary>
        public static StreamProfile GetStreamProfile(VapixStreamProfile vapixStreamProfile) {
            vapixStreamProfile.RequiresNotNull(nameof(vapixStreamProfile));

            return CreateStreamProfile(vapixStreamProfile.Name, vapixStreamProfile.Name, vapixStreamProfile.Description,
                HttpUtility.ParseQueryString(vapixStreamProfile.Parameters));
        }

        /// <summary>
        /// Returns null unless some key both holds exactly this name (ordinal comparison) and
        /// matches the stream-profile key pattern; the first such key wins.
        /// </summary>
        public static ParamStreamProfile TryGetStreamProfile(string streamProfileNameUsed, NameValueCollection parameters) {
            string cameraStreamProfileId = TryGetExistingProfileId(streamProfileNameUsed, parameters);
            if (cameraStreamProfileId == null) {
                return null;
            }

            string cameraStreamProfileIdGroup = GetProfileIdGroup(cameraStreamProfileId);

            NameValueCollection videoParameters = GetVideoParametersForProfileId(parameters, cameraStreamProfileIdGroup);

            return CreateStreamProfile(streamProfileNameUsed, cameraStreamProfileId,
                parameters[cameraStreamProfileIdGroup + "Description"] ?? string.Empty, videoParameters);
        }

        private static ParamStreamProfile CreateStreamProfile(string name, string id, string description,
            NameValueCollection videoParameters) {
            // Each ...AndRemove call deletes its key, so the collection handed to the constructor
            // at the end holds only keys not read here. A missing resolution reaches the parser as
            // an empty string.
            Resolution resolution = VideoResolutionConverter.ParseResolution(GetAndRemove("resolution", videoParameters),
                default(AspectRatio));

            if (!TryGetIntegerAndRemove("fps", videoParameters, out int framerate)) {
                // A missing or non-integer fps falls back on a case-sensitive name check:
                // "HighRes" gives 15, while "high" or "Low" gives 5.
                framerate = name.Contains("High") ? 15 : 5;
            }

            AudioSetting audioSetting = ParseAudioSetting(videoParameters);

            // A missing or unparsable key frame interval leaves gopLength null.
            if (!TryGetNullableIntegerAndRemove("videokeyframeinterval", videoParameters, out int? gopLength)) {
                gopLength = null;
            }

            return new ParamStreamProfile(id, name, description, framerate, resolution, GetAndRemove("videocodec", videoParameters),
                GetZipStreamSettings(videoParameters), audioSetting, gopLength, videoParameters);
        }

        private static ZipStreamSettings GetZipStreamSettings(NameValueCollection parameters) {
            // An array initializer evaluates every element, so all five zip keys are removed even
            // when an earlier one is absent. Settings are built only if all five exist and both
            // integers parse; otherwise null is returned.
            if (!new[] {TryGetIntegerAndRemove("videozstrength", parameters, out int strength),
                       TryGetAndRemove("videozgopmode", parameters, out string gopMode),
                       TryGetIntegerAndRemove("videozmaxgoplength", parameters, out int maxGopLength),
                       TryGetAndRemove("videozfpsmode", parameters, out string fpsMode),
                       TryGetAndRemove("videoframeskipmode", parameters, out string frameSkipMode)
            }.All(b => b)) {
                return null;
            }
            return new ZipStreamSettings(strength, gopMode, maxGopLength, fpsMode, frameSkipMode);
        }

        private static string GetProfileIdGroup(string profileId) {
            // For id "S1" the prefix is "StreamProfile.S1.", which is joined with "Description" or
            // "Parameters" to find that profile's entries.
            return $"{nameof(StreamProfile)}.{profileId}.";
        }

        private static string TryGetExistingProfileId(string profileName, NameValueCollection parameters) {
            foreach (string key in parameters) {
                if (parameters[key].Equals(profileName, StringComparison.Ordinal)) {
                    var match = VapixResponseRegex.ListStreamProfilesResponseExp.Match(key);

                    if (match.Success) {
                        return match.Result("${id}");
                    }
                }
            }

            return null;
        }

        private static NameValueCollection GetVideoParametersForProfileId(NameValueCollection parameters, string profileIdGroup) {
            NameValueCollection videoParameters = new NameValueCollection();

            // The grouped value is split by hand, without URL decoding. A segment such as "a=b=c",
            // or an empty one, does not have exactly two parts and is dropped. A missing entry
            // yields an empty collection.
            var profileParameters = (parameters[profileIdGroup + "Parameters"] ?? string.Empty).Split('&');
            foreach (var profileParam in profileParameters) {
                var pair = profileParam.Split('=');
                if (pair.Length == 2) {
                    videoParameters.Add(pair[0], pair[1]);
                }
            }

            return videoParameters;
        }

        private static bool TryGetNullableIntegerAndRemove(string key, NameValueCollection videoParameters, out int? value) {
            bool success = int.TryParse(GetAndRemove(key, videoParameters), out int result);
            value = success ? result : (int?)null;

            return success;
        }

        private static bool TryGetIntegerAndRemove(string key, NameValueCollection videoParameters, out int value) {
            return int.TryParse(GetAndRemove(key, videoParameters), out value);
        }

        private static bool TryGetAndRemove(string key, NameValueCollection collection, out string value) {
            // Returns false with a null value when the key is absent, unlike GetAndRemove.
            var hasValue = collection[key] != null;
            value = hasValue ? collection[key] : null;

            if (hasValue) {
                collection.Remove(key);
            }

            return hasValue;
        }

        private static string GetAndRemove(string key, NameValueCollection collection) {
            // An absent key gives an empty string rather than null. int.TryParse rejects that, so
            // the integer helpers report failure for missing keys.
            string result = string.Empty;

            if (collection[key] != null) {
                result = collection[key];
                collection.Remove(key);
            }

            return result;
        }

        private static AudioSetting ParseAudioSetting(NameValueCollection videoParameters) {
            if (!TryGetIntegerAndRemove("audio", videoParameters, out int audioInt)) {
                return AudioSetting.Missing;
            }

            // Any parsed integer is cast to the enum, including values that no member names; only
            // absent or non-integer audio yields Missing.
            return (AudioSetting)audioInt;
        }
    }
}
