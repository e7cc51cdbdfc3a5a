namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IProfileDescriptionBuilder
    {
        string GetProfileDescription(StreamProfile streamProfile);
    }
}
