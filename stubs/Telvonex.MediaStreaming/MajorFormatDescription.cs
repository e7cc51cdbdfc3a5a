// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming): the readable name of a
// frame's major format, for log and error messages.
namespace Telvonex.MediaStreaming
{
    public static class MajorFormatDescription
    {
        /// <summary>
        /// The format's name, or its number when the value is not a named format.
        /// </summary>
        public static string GetDescription(MajorFormat majorFormat)
        {
            return majorFormat.ToString();
        }
    }
}
