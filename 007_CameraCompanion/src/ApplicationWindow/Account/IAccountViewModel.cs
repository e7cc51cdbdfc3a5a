namespace CameraCompanion.ApplicationWindow.Account
{
    /// <summary>
    /// The signed-in user's account.
    /// </summary>
    internal interface IAccountViewModel
    {
    }
}
