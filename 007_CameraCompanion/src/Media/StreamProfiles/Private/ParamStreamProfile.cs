/*
 * Stream profile that also carries an Index string, passing every other value unchanged to the
 * base StreamProfile constructor.
 */
using System.Collections.Specialized;
using CameraCompanion.Media.StreamProfiles.Resolutions;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal class ParamStreamProfile : StreamProfile
    {
        public ParamStreamProfile(
            string index,
            string name,
            string description,
            int frameRate,
            Resolution videoResolution,
            string videoEncoding,
            ZipStreamSettings zipStreamSettings,
            AudioSetting audioSetting,
            int? gopLength = null,
            NameValueCollection additionalParameters = null) :
            base(name,
                 description, 
                 frameRate, 
                 videoResolution, 
                 videoEncoding, 
                 zipStreamSettings,
                 audioSetting,
                 gopLength,
                 additionalParameters)
        {
            // The base constructor rejects a null name or description, but index is stored here
            // without any check, and it cannot change after construction.
            Index = index;
        }

        public string Index { get; }
    }
}
