/*
 * Holds the characters and keys for key=value stream option strings joined by the ampersand
 * separator, for example streamprofile=name.
 */
namespace CameraCompanion.Recordings.ActionRules.Private
{
    static class StreamOptionsStrings
    {
        internal const char EqualsSign = '=';
        internal const string Camera = "camera";
        internal const string Device = "device";
        internal const char Separator = '&';
        internal const string StreamProfileNameParameter = "streamprofile";
    }
}
