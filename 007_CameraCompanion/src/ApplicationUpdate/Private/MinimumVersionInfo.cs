/*
 * Holds two version strings, one labelled public and one preview.
 */
namespace CameraCompanion.ApplicationUpdate.Private
{
    public class MinimumVersionInfo
    {
        public string Public { get; set; }
        public string Preview { get; set; }
    }
}
