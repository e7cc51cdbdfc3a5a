namespace CameraCompanion.ConnectSignIn
{
    /// <summary>
    /// Where the sign-in page is in the sign-in flow.
    /// </summary>
    public enum SignInFlowPageState
    {
        Ready,
        Completed,
        Error
    }
}
