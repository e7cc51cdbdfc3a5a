/*
 * Gives the outcome of a recording search using explicit values, with None as 0, the default.
 */
namespace CameraCompanion.Recordings
{
    public enum SearchResultType
    {
        None = 0,
        Ok = 1,
        NoContact = 2,
        InvalidCredentials = 3,
        VapixError = 4,
        Canceled = 5,
        Incapable = 6
    }
}
