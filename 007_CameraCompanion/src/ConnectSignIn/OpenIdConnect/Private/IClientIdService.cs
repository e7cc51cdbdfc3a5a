namespace CameraCompanion.ConnectSignIn.OpenIdConnect.Private
{
    /// <summary>
    /// Implemented by ClientIdService.
    /// </summary>
    internal interface IClientIdService
    {
        string ClientId { get; }
    }
}
