using CameraCompanion.NorraRia.Users;

namespace CameraCompanion.ApplicationWindow.Account
{
    /// <summary>
    /// The signed-in user's account.
    /// </summary>
    internal interface IAccountViewModel
    {
        bool CanSignOut { get; }

        NorraRiaUser NorraRiaUser { get; }

        string Email { get; }

        string Name { get; }

        string Initials { get; }
    }
}
