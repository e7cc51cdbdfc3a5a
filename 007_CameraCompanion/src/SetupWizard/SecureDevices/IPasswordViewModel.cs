/*
 * Password entry: typed value, whether one was typed, reset and validation.
 */
namespace CameraCompanion.SetupWizard.SecureDevices
{
    interface IPasswordViewModel
    {
        string Password { get; }
        bool HasTypedPassword { get; }
        void Reset();
        bool ValidatePassword();
    }
}
