namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
    /// <summary>
    /// Why refreshing the access token failed.
    /// </summary>
    public enum RefreshError
    {
        UnspecifiedError,
        InvalidGrant
    }
}
