/*
 * Storage compatibility grades from NotCompatible through OkButNotOptimal to Optimal.
 */
namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection
{
    enum StorageCompatibility
    {
        NotCompatible,
        OkButNotOptimal,
        Optimal
    }
}
