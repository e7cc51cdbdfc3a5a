// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.DependencyInjection): the library's types are registered by the program's assembly scan.
namespace Telvonex.MediaStreaming.DependencyInjection
{
    /// <summary>The assembly the program scans to register this library's services.</summary>
    public static class MediaStreamingRegistration
    {
        public static System.Reflection.Assembly Assembly => typeof(MediaStreamingRegistration).Assembly;
    }
}
