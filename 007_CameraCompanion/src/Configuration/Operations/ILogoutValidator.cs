namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// Tells whether the user may log out now.
    /// </summary>
    internal interface ILogoutValidator
    {
        bool Validate();

        bool Check();
    }
}
