/*
 * Builds a text description of the given stream profile for display.
 */
namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IProfileDescriptionBuilder
    {
        string GetProfileDescription(StreamProfile streamProfile);
    }
}
