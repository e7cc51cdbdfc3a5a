namespace NorraRia.Internal
{
    /// <summary>
    /// The services of the cloud whose base address IUriHelper builds.
    /// </summary>
    public enum ConnectService
    {
        CloudStorage,
        Communication,
        Deployment,
        DeploymentApi,
        Device,
        EventFeed,
        EventNotifier,
        ExchangePlatform,
        Folder,
        User,
        WebRtcOnboarding
    }
}
