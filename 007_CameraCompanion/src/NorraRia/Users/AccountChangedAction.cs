namespace CameraCompanion.NorraRia.Users
{
    /// <summary>
    /// How the signed-in account changed.
    /// </summary>
    public enum AccountChangedAction
    {
        SignedIn,
        SigningOut,
        SignedOut
    }
}
