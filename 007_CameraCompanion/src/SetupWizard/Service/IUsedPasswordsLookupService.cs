/*
 * Set-like record of used passwords: add, membership check and clear.
 */
namespace CameraCompanion.SetupWizard.Service
{
    public interface IUsedPasswordsLookupService
    {
        void AddPassword(string password);
        bool ContainsPassword(string password);
        void Clear();
    }
}
