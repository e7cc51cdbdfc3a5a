/*
 * Holds Vapix parameter paths and field names for reading and adding stream profiles.
 */
namespace CameraCompanion.Media.StreamProfiles
{
    /// <summary>
    /// Contains vapix paramter names used by the StreamProfileService.
    /// </summary>
    internal static class VapixParameters
    {
        internal const string NativeAspectRatio = "ImageSource.I0.Sensor.AspectRatio";
        internal const string StreamProfileGroup = "StreamProfile";
        internal const string StreamProfileTemplate = "streamprofile";
        /// <summary>
        /// Built by concatenation, so this is "StreamProfile.S.Name"; the description and
        /// parameters paths below follow the same ".S." pattern.
        /// </summary>
        internal const string AddStreamProfileNameParameter = StreamProfileGroup + ".S.Name";
        internal const string AddStreamProfileDescriptionParameter = StreamProfileGroup + ".S.Description";
        internal const string AddStreamProfileParametersParameter = StreamProfileGroup + ".S.Parameters";
        /// <summary>
        /// nameof yields the member's own name, so these three hold "Name", "Description" and
        /// "Parameters".
        /// </summary>
        internal const string Name = nameof(Name);
        internal const string Description = nameof(Description);
        internal const string Parameters = nameof(Parameters);
    }
}
